using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Web.UI.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Belbetix.SmartDBForms.Templates
{
    /// <summary>
    /// Picks a global resource class key: the name of a resource file in the web application's
    /// App_GlobalResources folder, without its culture and extension. Returns null when the
    /// choice is cancelled.
    /// </summary>
    internal class GlobalResourceSelectorEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService editorService = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (editorService == null)
            {
                return value;
            }
            ListBox classKeys = new ListBox();
            classKeys.Items.Add(string.Empty);
            IWebApplication webApplication = (IWebApplication)provider.GetService(typeof(IWebApplication));
            IFolderProjectItem folder = webApplication == null ? null : webApplication.GetProjectItemFromUrl("~/App_GlobalResources") as IFolderProjectItem;
            if (folder != null)
            {
                foreach (IProjectItem item in folder.Children)
                {
                    if (item.Name.EndsWith(".resx", StringComparison.OrdinalIgnoreCase))
                    {
                        string classKey = item.Name.Substring(0, item.Name.IndexOf('.'));
                        if (!classKeys.Items.Contains(classKey))
                        {
                            classKeys.Items.Add(classKey);
                        }
                    }
                }
            }
            classKeys.SelectedItem = value as string;
            classKeys.Click += delegate { editorService.CloseDropDown(); };
            editorService.DropDownControl(classKeys);
            return classKeys.SelectedItem as string;
        }
    }
}
