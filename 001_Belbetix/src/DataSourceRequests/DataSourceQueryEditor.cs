using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Queries.Designers;

namespace DataSourceRequests
{
    /// <summary>
    /// Edits a command of the data source designer (SelectQuery, UpdateQuery, ...) in a dialog that
    /// hosts the query editor: the command text comes back in CommandText, and the parameters are
    /// written into the data source's own collection.
    /// </summary>
    internal class DataSourceQueryEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The grid's instance is the data source itself; its designer comes from the designer host.
            IDesignerHost host = provider == null ? null : (IDesignerHost)provider.GetService(typeof(IDesignerHost));
            IComponent component = context == null ? null : context.Instance as IComponent;
            DataSourceDesign.DataSourceDesigner designer = host == null || component == null ? null : host.GetDesigner(component) as DataSourceDesign.DataSourceDesigner;
            IWindowsFormsEditorService editorService = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (!(value is TemplateValueHolder) || designer == null || editorService == null)
            {
                return value;
            }
            TemplateValueHolder query = (TemplateValueHolder)value;
            QueryEditorUserControl editor = new QueryEditorUserControl(provider, designer, query.CommandText, query.Parameters, query.Operation);
            editor.Dock = DockStyle.Fill;
            editor.SetConnection(designer.ProviderName, designer.ConnectionString);

            using (Form form = new Form())
            {
                Button btnOK = new Button();
                btnOK.DialogResult = DialogResult.OK;
                btnOK.Text = "OK";
                Button btnCancel = new Button();
                btnCancel.DialogResult = DialogResult.Cancel;
                btnCancel.Text = "Cancel";
                FlowLayoutPanel buttons = new FlowLayoutPanel();
                buttons.Dock = DockStyle.Bottom;
                buttons.FlowDirection = FlowDirection.RightToLeft;
                buttons.AutoSize = true;
                buttons.Controls.AddRange(new Control[] { btnCancel, btnOK });

                form.Controls.Add(editor);
                form.Controls.Add(buttons);
                form.AcceptButton = btnOK;
                form.CancelButton = btnCancel;
                form.ClientSize = new Size(520, 400);
                form.Icon = Properties.Resources.GetSmartDBformsIcon();
                form.ShowInTaskbar = false;
                form.StartPosition = FormStartPosition.CenterParent;
                form.Text = query.Operation + " Command";

                if (editorService.ShowDialog(form) != DialogResult.OK)
                {
                    return value;
                }
            }
            query.CommandText = editor.GetCommandText();
            query.Parameters.Clear();
            foreach (System.Web.UI.WebControls.Parameter parameter in editor.GetParameters())
            {
                query.Parameters.Add(parameter);
            }
            return query;
        }
    }
}
