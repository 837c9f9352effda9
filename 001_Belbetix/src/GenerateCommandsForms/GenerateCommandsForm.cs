using System.Drawing;
using System.Windows.Forms;

namespace GenerateCommandsForms
{
    /// <summary>
    /// Asks how the Update, Insert and Delete commands are generated: whether the old values are
    /// compared (optimistic concurrency) and how the parameters of old values are named.
    /// </summary>
    internal class GenerateCommandsForm : Form
    {
        private CheckBox chkConflictDetection;
        private TextBox txtOldValuesFormat;

        public GenerateCommandsForm()
        {
            chkConflictDetection = new CheckBox();
            chkConflictDetection.AutoSize = true;
            chkConflictDetection.Location = new Point(12, 12);
            chkConflictDetection.Text = "Use &optimistic concurrency (compare all values)";

            Label lblOldValuesFormat = new Label();
            lblOldValuesFormat.AutoSize = true;
            lblOldValuesFormat.Location = new Point(12, 44);
            lblOldValuesFormat.Text = "OldValuesParameter&FormatString:";

            txtOldValuesFormat = new TextBox();
            txtOldValuesFormat.Location = new Point(200, 41);
            txtOldValuesFormat.Size = new Size(160, 20);

            Button btnOK = new Button();
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(204, 80);
            btnOK.Text = "Generate";

            Button btnCancel = new Button();
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(285, 80);
            btnCancel.Text = "Cancel";

            Controls.AddRange(new Control[] { chkConflictDetection, lblOldValuesFormat, txtOldValuesFormat, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(372, 115);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = Properties.Resources.GetSmartDBformsIcon();
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Generate Update, Insert and Delete commands";
        }

        /// <summary>
        /// Sets the initial ConflictDetection choice (true: CompareAllValues).
        /// </summary>
        public void SetConflictDetection(bool conflictDetection)
        {
            chkConflictDetection.Checked = conflictDetection;
        }

        /// <summary>
        /// Sets the initial OldValuesParameterFormatString.
        /// </summary>
        public void SetOldValuesParameterFormatString(string oldValuesParameterFormatString)
        {
            txtOldValuesFormat.Text = oldValuesParameterFormatString;
        }

        /// <summary>
        /// The chosen OldValuesParameterFormatString.
        /// </summary>
        public string GetOldValuesParameterFormatString()
        {
            return txtOldValuesFormat.Text;
        }

        /// <summary>
        /// The chosen ConflictDetection (true: CompareAllValues).
        /// </summary>
        public bool GetConflictDetection()
        {
            return chkConflictDetection.Checked;
        }
    }
}
