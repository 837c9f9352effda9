using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using WebHelpers;

namespace DesignHelpers
{
    /// <summary>
    /// Design-time helpers shared by the designers: dialogs, the About box, unique control IDs and
    /// data-binding schemas.
    /// </summary>
    internal static class AboutBoxHelper
    {
        /// <summary>
        /// Name of the DataTable that receives the rows or the schema of a select command.
        /// </summary>
        public static readonly string ResultTableName = "ResultTable";

        /// <summary>
        /// Shows a dialog through the designer's IUIService, so that it is owned by the designer's
        /// window; without that service it is shown on its own.
        /// </summary>
        public static DialogResult ShowDialog(IServiceProvider serviceProvider, Form form)
        {
            IUIService uiService = serviceProvider == null ? null : (IUIService)serviceProvider.GetService(typeof(IUIService));
            if (uiService != null)
            {
                return uiService.ShowDialog(form);
            }
            return form.ShowDialog();
        }

        /// <summary>
        /// Shows the product's name and version.
        /// </summary>
        public static void ShowAboutBox(IComponent component)
        {
            string text = WebHelper.GetProductVersionString();
            IUIService uiService = (component == null || component.Site == null) ? null : (IUIService)component.Site.GetService(typeof(IUIService));
            if (uiService != null)
            {
                uiService.ShowMessage(text, "About");
            }
            else
            {
                MessageBox.Show(text, "About");
            }
        }

        /// <summary>
        /// Returns name, or name followed by the smallest number that makes it unique among the IDs
        /// of the controls on the design surface and the given IDs.
        /// </summary>
        public static string GetUniqueIdentifier(string name, StringDictionary usedIds, WebFormsRootDesigner rootDesigner)
        {
            StringCollection ids = new StringCollection();
            if (rootDesigner != null && rootDesigner.Component != null && rootDesigner.Component.Site != null)
            {
                foreach (IComponent component in rootDesigner.Component.Site.Container.Components)
                {
                    System.Web.UI.Control control = component as System.Web.UI.Control;
                    if (control != null && !string.IsNullOrEmpty(control.ID))
                    {
                        ids.Add(control.ID.ToLowerInvariant());
                    }
                }
            }
            string result = name;
            for (int i = 1; ids.Contains(result.ToLowerInvariant()) || (usedIds != null && usedIds.ContainsKey(result)); i++)
            {
                result = name + i.ToString(CultureInfo.InvariantCulture);
            }
            return result;
        }

        /// <summary>
        /// The TemplateHolders of the templates user control that the web application's
        /// web.config names, by ID: the templates a control's TemplateID can name.
        /// </summary>
        public static IDictionary GetTemplateControls(IComponent component)
        {
            Hashtable holders = new Hashtable();
            IWebApplication webApplication = component.Site == null ? null : (IWebApplication)component.Site.GetService(typeof(IWebApplication));
            IDesignerHost host = component.Site == null ? null : (IDesignerHost)component.Site.GetService(typeof(IDesignerHost));
            if (webApplication == null || host == null)
            {
                return holders;
            }
            System.Configuration.Configuration config = webApplication.OpenWebConfiguration(true);
            string location = Belbetix.SmartDBForms.Configuration.SettingsSection.GetTemplatesLocation(
                config == null ? null : config.GetSection(WebHelper.ConfigSectionName));
            IDocumentProjectItem templates = webApplication.GetProjectItemFromUrl(location) as IDocumentProjectItem;
            if (templates == null)
            {
                return holders;
            }
            string markup;
            using (System.IO.StreamReader reader = new System.IO.StreamReader(templates.GetContents()))
            {
                markup = reader.ReadToEnd();
            }
            foreach (System.Web.UI.Control control in ControlParser.ParseControls(host, markup))
            {
                if (control is Belbetix.SmartDBForms.Templates.TemplateHolder && !string.IsNullOrEmpty(control.ID))
                {
                    holders[control.ID] = control;
                }
            }
            return holders;
        }

        /// <summary>
        /// The schema of the public properties of a type, as data-binding expressions see them.
        /// </summary>
        public class DataBindingSchema : IDataSourceViewSchema
        {
            private Type itemType;

            public DataBindingSchema(Type itemType)
            {
                this.itemType = itemType;
            }

            public string Name
            {
                get { return itemType.Name; }
            }

            public IDataSourceViewSchema[] GetChildren()
            {
                return null;
            }

            public virtual IDataSourceFieldSchema[] GetFields()
            {
                ArrayList fields = new ArrayList();
                foreach (PropertyInfo property in itemType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (property.CanRead && property.GetIndexParameters().Length == 0)
                    {
                        fields.Add(new PropertyFieldSchema(property));
                    }
                }
                return (IDataSourceFieldSchema[])fields.ToArray(typeof(IDataSourceFieldSchema));
            }

            private class PropertyFieldSchema : IDataSourceFieldSchema
            {
                private PropertyInfo property;

                public PropertyFieldSchema(PropertyInfo property)
                {
                    this.property = property;
                }

                public Type DataType { get { return property.PropertyType; } }
                public bool Identity { get { return false; } }
                public bool IsReadOnly { get { return !property.CanWrite; } }
                public bool IsUnique { get { return false; } }
                public int Length { get { return -1; } }
                public string Name { get { return property.Name; } }
                public bool Nullable { get { return !property.PropertyType.IsValueType; } }
                public int Precision { get { return -1; } }
                public bool PrimaryKey { get { return false; } }
                public int Scale { get { return -1; } }
            }
        }
    }
}
