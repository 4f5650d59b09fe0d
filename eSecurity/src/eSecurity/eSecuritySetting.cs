/*
 * The constructor reads the exception list once through client. Add and Remove edit that ArrayList
 * and the list box together, and only OK sends it back through the same property. Cancel or
 * closing the dialog leaves the service untouched.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace eSecurity
{
    /// <summary>
    /// The exceptions dialog. The service hands over the whole AppCompatFlags\Layers key as
    /// {program path, value} pairs; the programs whose value holds DisableNXShowUI are the DEP
    /// exceptions listed here. OK writes the whole list back, other entries unchanged.
    /// </summary>
    public class eSecuritySetting : System.Windows.Forms.Form
    {
        private const string DepException = "DisableNXShowUI";

        private eProtection.Client.Client client = null;
        private ArrayList aryExceptionList;
        private System.Windows.Forms.ListBox listPrograms;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Button buttonRemove;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;

        public eSecuritySetting(eProtection.Client.Client client)
        {
            InitializeComponent();

            this.client = client;
            // This is the only read of the list; every later edit goes into this ArrayList.
            aryExceptionList = client.aryGetSetExceptionList;
            foreach (string[] entry in aryExceptionList)
            {
                // IndexOf is case-sensitive, so a value such as "~ DisableNXShowUI" is listed,
                // while an entry carrying only other flags stays hidden but stays in the list.
                if (entry[1].IndexOf(DepException) >= 0)
                {
                    listPrograms.Items.Add(entry[0]);
                }
            }
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.listPrograms = new System.Windows.Forms.ListBox();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonRemove = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.SuspendLayout();
            // 
            // listPrograms
            // 
            this.listPrograms.Location = new System.Drawing.Point(12, 12);
            this.listPrograms.Name = "listPrograms";
            this.listPrograms.Size = new System.Drawing.Size(360, 160);
            this.listPrograms.TabIndex = 0;
            // 
            // buttonAdd
            // 
            this.buttonAdd.Location = new System.Drawing.Point(12, 180);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(80, 23);
            this.buttonAdd.TabIndex = 1;
            this.buttonAdd.Text = "Add...";
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // buttonRemove
            // 
            this.buttonRemove.Location = new System.Drawing.Point(98, 180);
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Size = new System.Drawing.Size(80, 23);
            this.buttonRemove.TabIndex = 2;
            this.buttonRemove.Text = "Remove";
            this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(206, 220);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(80, 23);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(292, 220);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(80, 23);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Filter = "Programs (*.exe)|*.exe";
            // 
            // eSecuritySetting
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(384, 255);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonRemove);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.listPrograms);
            this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "eSecuritySetting";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Exceptions";
            this.ResumeLayout(false);
        }
        #endregion

        private void buttonAdd_Click(object sender, System.EventArgs e)
        {
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                AddProgram(openFileDialog1.FileName);
            }
        }

        private void AddProgram(string path)
        {
            // The duplicate check looks only at the shown paths. A path already present with other
            // flags but without the marker gets a second entry {path, DisableNXShowUI}.
            if (!listPrograms.Items.Contains(path))
            {
                aryExceptionList.Add(new string[] { path, DepException });
                listPrograms.Items.Add(path);
            }
        }

        private void buttonRemove_Click(object sender, System.EventArgs e)
        {
            string path = (string)listPrograms.SelectedItem;
            if (path == null)
            {
                return;
            }
            // Walks backwards so that RemoveAt never shifts entries not yet visited. Every entry
            // for the path is dropped whole, together with any other flags in its value.
            for (int i = aryExceptionList.Count - 1; i >= 0; i--)
            {
                if (((string[])aryExceptionList[i])[0] == path)
                {
                    aryExceptionList.RemoveAt(i);
                }
            }
            listPrograms.Items.Remove(path);
        }

        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            // Assigning the property is what sends the list to the service; Close alone, as in
            // Cancel, changes nothing there.
            client.aryGetSetExceptionList = aryExceptionList;
            Close();
        }

        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            Close();
        }
    }
}
