/*
 * A fixed-size dialog that asks how to build a search panel for a named parameters collection. It
 * offers three check boxes and Continue/Cancel buttons that close with OK or Cancel. The caller
 * reads the choices through the three Is... methods.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SearchPanelDialogs
{
    internal class CreateSearchPanelDialog:
        Form
    {
        static CreateSearchPanelDialog()
        {
        }

        public CreateSearchPanelDialog(string strParametersCollectionName)
        {
            InitializeComponent();
            // Appends the collection name to the title set in InitializeComponent, so it must
            // follow that call.
            Text = Text + strParametersCollectionName;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var componentResourceManager =
                new System.ComponentModel.ComponentResourceManager(
                    typeof(CreateSearchPanelDialog));
            btnOK = new Button();
            btnCancel = new Button();
            chkAllParameters = new CheckBox();
            label2 = new Label();
            chkMonitorParameter = new CheckBox();
            label1 = new Label();
            label3 = new Label();
            chkCancelSelectOnNullParameter = new CheckBox();
            label4 = new Label();
            SuspendLayout();
            // 
            // btnOK
            // 
            btnOK.Anchor = (AnchorStyles.Bottom
                    | AnchorStyles.Right);
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new System.Drawing.Point(288, 281);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(75, 23);
            btnOK.TabIndex = 6;
            btnOK.Text = "Continue";
            btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = (AnchorStyles.Bottom
                    | AnchorStyles.Right);
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(369, 281);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 7;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // chkAllParameters
            // 
            chkAllParameters.AutoSize = true;
            chkAllParameters.Location = new System.Drawing.Point(16, 73);
            chkAllParameters.Name = "chkAllParameters";
            chkAllParameters.Size = new Size(134, 17);
            chkAllParameters.TabIndex = 1;
            chkAllParameters.Text = "&Process All Parameters";
            chkAllParameters.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            label2.Anchor = (
                AnchorStyles.Top 
                    | AnchorStyles.Left 
                    | AnchorStyles.Right);
            label2.ForeColor = System.Drawing.SystemColors.ControlText;
            label2.Location = new System.Drawing.Point(13, 13);
            label2.Name = "label2";
            label2.Size = new Size(431, 61);
            label2.TabIndex = 0;
            label2.Text = componentResourceManager.GetString("label2.Text");
            // 
            // chkMonitorParameter
            // 
            chkMonitorParameter.AutoSize = true;
            chkMonitorParameter.Checked = true;
            chkMonitorParameter.CheckState = CheckState.Checked;
            chkMonitorParameter.Location = new System.Drawing.Point(16, 156);
            chkMonitorParameter.Name = "chkMonitorParameter";
            chkMonitorParameter.Size = new System.Drawing.Size(150, 17);
            chkMonitorParameter.TabIndex = 3;
            chkMonitorParameter.Text = "Enable &MonitorParameters";
            chkMonitorParameter.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            label1.Anchor = (
                AnchorStyles.Top
                    | AnchorStyles.Left
                    | AnchorStyles.Right);
            label1.ForeColor = System.Drawing.SystemColors.ControlText;
            label1.Location = new System.Drawing.Point(13, 109);
            label1.Name = "label1";
            label1.Size = new Size(431, 45);
            label1.TabIndex = 2;
            label1.Text = @"MonitorParameters provides automatic change detection of parameters values. When it is enabled, the form user interface data rebinding is automatically triggered when the parameters' values change.";
            // 
            // label3
            // 
            label3.Anchor = (
                AnchorStyles.Top
                    | AnchorStyles.Left
                    | AnchorStyles.Right);
            label3.ForeColor = System.Drawing.SystemColors.ControlText;
            label3.Location = new System.Drawing.Point(13, 222);
            label3.Name = "label3";
            label3.Size = new Size(431, 35);
            label3.TabIndex = 4;
            label3.Text = "If you are expecting NULL values for the parameters the property" +
                " CancelSelectOnNullParameter should be unchecked.";
            // 
            // chkCancelSelectOnNullParameter
            // 
            chkCancelSelectOnNullParameter.AutoSize = true;
            chkCancelSelectOnNullParameter.Location = new System.Drawing.Point(16, 255);
            chkCancelSelectOnNullParameter.Name = "chkCancelSelectOnNullParameter";
            chkCancelSelectOnNullParameter.Size = new Size(169, 17);
            chkCancelSelectOnNullParameter.TabIndex = 5;
            chkCancelSelectOnNullParameter.Text = "&CancelSelectOnNullParameter";
            chkCancelSelectOnNullParameter.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            label4.Anchor = (
                AnchorStyles.Top
                    | AnchorStyles.Left
                    | AnchorStyles.Right);
            label4.BackColor = System.Drawing.SystemColors.Info;
            label4.ForeColor = System.Drawing.SystemColors.InfoText;
            label4.Location = new System.Drawing.Point(13, 176);
            label4.Name = "label4";
            label4.Size = new Size(431, 28);
            label4.TabIndex = 8;
            label4.Text = "It is recommended to set the SmartDBView.OnEmptyData property of the" +
                " corresponding form to \"EmptyDataTemplate\" or \"Hide\"  instead of the" +
                " default value \"InsertMode\".";
            // 
            // CreateSearchPanel
            // 
            AcceptButton = btnOK;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new Size(456, 316);
            Controls.Add(label4);
            Controls.Add(chkCancelSelectOnNullParameter);
            Controls.Add(chkMonitorParameter);
            Controls.Add(chkAllParameters);
            Controls.Add(label3);
            Controls.Add(label1);
            Controls.Add(label2);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);

            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = Properties.Resources.GetSmartDBformsIcon();
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CreateSearchPanel";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Create Search Panel for ";
            ResumeLayout(false);
            PerformLayout();
        }

        public bool IsProcessAllParameters()
        {
            return chkAllParameters.Checked;
        }

        public bool IsMonitorParameters()
        {
            // This box starts checked, so the method returns true unless the user clears it.
            return chkMonitorParameter.Checked;
        }

        public bool IsCancelSelectOnNullParameter()
        {
            return chkCancelSelectOnNullParameter.Checked;
        }

        private System.ComponentModel.IContainer components = null;
        private Button btnOK;
        private Button btnCancel;
        private CheckBox chkAllParameters;
        private Label label2;
        private CheckBox chkMonitorParameter;
        private Label label1;
        private Label label3;
        private CheckBox chkCancelSelectOnNullParameter;
        private Label label4;
    }
}
