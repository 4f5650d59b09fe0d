/*
 * A fixed-size About box with two labels and an OK button. It is centred on its parent, and Enter
 * presses OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace eProtection.Vendor
{
    /// <summary>
    /// The About dialog: the product name and version, closed with OK.
    /// </summary>
    public class AboutDlg : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.Button buttonOK;

        public AboutDlg()
        {
            InitializeComponent();
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.labelName = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelName
            // 
            this.labelName.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.labelName.Location = new System.Drawing.Point(20, 20);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(260, 20);
            this.labelName.TabIndex = 0;
            this.labelName.Text = "Alririo eProtection";
            // 
            // labelVersion
            // 
            this.labelVersion.Location = new System.Drawing.Point(20, 45);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(260, 20);
            this.labelVersion.TabIndex = 1;
            this.labelVersion.Text = "Version 2.00.0003";
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(110, 80);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(80, 23);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // AboutDlg
            // 
            this.AcceptButton = this.buttonOK;
            this.ClientSize = new System.Drawing.Size(300, 120);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.labelName);
            this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "About Alririo eProtection";
            this.ResumeLayout(false);
        }
        #endregion

        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            // buttonOK also carries DialogResult.OK, which closes a modal dialog by itself; Close
            // makes OK work when the form is shown modeless too.
            Close();
        }
    }
}
