using System.Drawing;
using System.Windows.Forms;

namespace NewConnectionDialogs
{
    /// <summary>
    /// Asks for the name under which a connection string is saved in the configuration file.
    /// </summary>
    internal class NewConnectionDialog : Form
    {
        private TextBox txtName;

        public NewConnectionDialog()
        {
            Label lblName = new Label();
            lblName.AutoSize = true;
            lblName.Location = new Point(12, 15);
            lblName.Text = "Save the connection string as:";

            txtName = new TextBox();
            txtName.Location = new Point(12, 35);
            txtName.Size = new Size(348, 20);

            Button btnOK = new Button();
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(204, 70);
            btnOK.Text = "OK";

            Button btnCancel = new Button();
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(285, 70);
            btnCancel.Text = "Cancel";

            Controls.AddRange(new Control[] { lblName, txtName, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(372, 105);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = Properties.Resources.GetSmartDBformsIcon();
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Save Connection String";
        }

        /// <summary>
        /// Sets the name proposed to the user.
        /// </summary>
        public void SetConnectionName(string connectionName)
        {
            txtName.Text = connectionName;
        }

        /// <summary>
        /// The name the user chose.
        /// </summary>
        public string GetConnectionName()
        {
            return txtName.Text;
        }
    }
}
