/*
 * A borderless Windows Forms window that shows and changes the boot-time /noexecute policy, with
 * an entry point that allows only one running copy. The constructor reads the client's current
 * setting string and maps it to a DepSetting and a radio button. It then loads localized texts and
 * disables every choice for non-administrators. Closing the window compares the checked radio with
 * the setting read at start. If they differ and the user does not cancel, it runs bootcfg and, on
 * Yes, restarts Windows through shutdown. Dragging by panel1 or the header label moves the window
 * through shared drag-state fields.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using eProtection;
using Microsoft.Win32;
using System.Diagnostics;
using UniConsole.Template;
using System.Resources;
using System.Reflection;
using Alririo.Style.Controls;
using eProtection.Client;
using eProtection.Vendor;
using System.Threading;
using System.Globalization;

namespace eSecurity
{
	/// <summary>
	/// The form reads the current policy once at construction and acts on it only when closing, so
	/// CurrentSetting, client and bootcfgString link those two moments.
	/// </summary>
	public class eSecurity : System.Windows.Forms.Form
	{
        /// <summary>
        /// Values passed to ShowWindow as nCmdShow; only SW_RESTORE is used here, to bring back a
        /// minimized earlier instance.
        /// </summary>
        private enum ShowWindowConstants : int
        {
            SW_HIDE = 0,
            SW_SHOWNORMAL = 1,
            SW_NORMAL = 1,
            SW_SHOWMINIMIZED = 2,
            SW_SHOWMAXIMIZED = 3,
            SW_MAXIMIZE = 3,
            SW_SHOWNOACTIVATE = 4,
            SW_SHOW = 5,
            SW_MINIMIZE = 6,
            SW_SHOWMINNOACTIVE = 7,
            SW_SHOWNA = 8,
            SW_RESTORE = 9,
            SW_SHOWDEFAULT = 10,
            SW_FORCEMINIMIZE = 11,
            SW_MAX = 11
        }
        /// <summary>
        /// Window handles are narrowed from IntPtr to int and then to uint before being passed to
        /// these imports.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("USER32.DLL", SetLastError = true)]
        static extern uint SetForegroundWindow(uint hwnd);
        [System.Runtime.InteropServices.DllImport("USER32.DLL", SetLastError = true)]
        static extern bool ShowWindow(uint hwnd, int nCmdShow);
        /// <summary>
        /// Finds another process with this process's name whose main module path equals this
        /// assembly's location, and returns the first match, or null when there is none.
        /// </summary>
        public static System.Diagnostics.Process RunningInstance()
        {
            System.Diagnostics.Process current = System.Diagnostics.Process.GetCurrentProcess();
            System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcessesByName(current.ProcessName);

            //Loop through the running processes in with the same name 
            foreach (System.Diagnostics.Process process in processes)
            {
                //Ignore the current process 
                if (process.Id != current.Id)
                {
                    //Make sure that the process is running from the exe file. 
                    if (System.Reflection.Assembly.GetExecutingAssembly().Location.Replace("/", "\\") == process.MainModule.FileName.ToString())
                    {
                        //Return the other process instance. 
                        return process;
                    }
                }
            }
            return null;
        }

        public string APName = "Alririo eProtection";
        public string APVersion = "2.00.0003";
        private System.Windows.Forms.Label labelMenu;
        private System.Windows.Forms.Label labelAbout;
        private System.Windows.Forms.Label labelHelp;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Label label_HeaderBorder;
        private System.Windows.Forms.Label label_Header;
        private UniConsole.Template.AlririoButton buttonMin;
        private UniConsole.Template.AlririoButton buttonClose;
        /// <summary>
        /// True between MouseDown and MouseUp on panel1 or label_HeaderBorder; MouseMove moves the
        /// window only while it is set.
        /// </summary>
        private bool bBorderPanelClick = false;
        /// <summary>
        /// Static, so it is shared by every instance; it counts MouseMove events so the window
        /// moves only on every second one.
        /// </summary>
        private static int iTotalMovement = 0;
        /// <summary>
        /// Mouse X at the moment of MouseDown, in the pressed control's coordinates; iForm_y holds
        /// the matching Y.
        /// </summary>
        private int iForm_x = 0;
        private int iForm_y = 0;
        private Alririo.Style.Controls.RadioButton radioMSOnly;
        private Alririo.Style.Controls.RadioButton radioPartialApp;
        private Alririo.Style.Controls.RadioButton radioAllApp;
        private System.Windows.Forms.Label label1;
        private UniConsole.Template.AlririoButton buttonEdit;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.LinkLabel label3;
        private System.Windows.Forms.Panel panel1;
        /// <summary>
        /// Policy read from the client at startup; the close handlers compare the checked radio
        /// against it to decide whether anything must be written.
        /// </summary>
        private DepSetting CurrentSetting;
        /// <summary>
        /// Supplies the current policy string, receives the new one in buttonClose_Click, and is
        /// passed to the exceptions dialog.
        /// </summary>
        private eProtection.Client.Client client = null;
        private Alririo.Style.Controls.RadioButton radioAlwaysOff;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.LinkLabel linkLabel1;
        /// <summary>
        /// Argument line for bootcfg; it begins null, labelMenu_Click is the only place that
        /// appends to it, and both close paths pass it to bootcfg.
        /// </summary>
        private string bootcfgString;
        private System.Windows.Forms.Panel panel2;

		/// <summary>
		/// InitializeComponent must run first, because the steps that follow move, retext and
		/// disable the controls it creates.
		/// </summary>
		public eSecurity()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
            client = new eProtection.Client.Client();
            string panelLanguage;
            // The UI culture is reduced to a supported one and set on the thread before the
            // ResourceManager below reads strings, so those strings come in that language; for
            // example "fr-CA" becomes "fr".
            panelLanguage = LanguageConvert(Thread.CurrentThread.CurrentUICulture.ToString());
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(panelLanguage);
            // French gets a wider panel2 and moved About and Help labels instead of the designer
            // layout.
            if (panelLanguage == "fr")
            {
                panel2.Size = new System.Drawing.Size(65, 105);
                panel2.Location = new System.Drawing.Point(505, 29);

                labelAbout.Location = new System.Drawing.Point(0, 40);
                labelAbout.Size = new System.Drawing.Size(65, 50);
                labelHelp.Size = new System.Drawing.Size(42, 56);
                labelHelp.Location = new System.Drawing.Point(565, 29);

            }

            // Trimming and lowercasing make " OptIn" match "optin". A non-empty string matching
            // none of the four leaves CurrentSetting at its default enum value with no radio
            // selected, while an empty string falls back to OptIn.
            string org = client.strNxBitSetting.Trim().ToLower();

            if (org.Length > 0)
            {
                if (org.Equals("alwaysoff"))
                {
                    this.CurrentSetting = DepSetting.AlwaysOff;
                    this.radioAlwaysOff.Select();
                }
                if (org.Equals("optin"))
                {
                    this.CurrentSetting = DepSetting.OptIn;
                    this.radioMSOnly.Select();
                }
                if (org.Equals("optout"))
                {
                    this.CurrentSetting = DepSetting.OptOut;
                    this.radioPartialApp.Select();
                }
                if (org.Equals("alwayson"))
                {
                    this.CurrentSetting = DepSetting.AlwaysOn;
                    this.radioAllApp.Select();
                }
            }
            else
            {
                CurrentSetting = DepSetting.OptIn;
                this.radioMSOnly.Checked = true;
            }

            // Looks up resources keyed by this form's type, for the UI culture set above.
            ResourceManager langTable = new ResourceManager(typeof(eSecurity));
            this.label1.Text = langTable.GetString("label1");
            this.label2.Text = langTable.GetString("label2");
            this.label3.Text = langTable.GetString("label3").Replace("\n", "") + " " + langTable.GetString("detail");
            this.radioAlwaysOff.Text = langTable.GetString("radioAlwaysOff");
            this.radioMSOnly.Text = langTable.GetString("radioMSOnly");
            this.radioPartialApp.Text = langTable.GetString("radioPartialApp");
            this.radioAllApp.Text = langTable.GetString("radioAllApp");
            this.buttonEdit.Text = langTable.GetString("buttonEdit");
            this.labelMenu.Text = langTable.GetString("labelMenu");
            this.labelAbout.Text = langTable.GetString("labelAbout");
            this.labelHelp.Text = langTable.GetString("labelHelp");
            // The resource langID goes through LanguageConvert as well, so for example "fr-FR"
            // yields Help\eProtection_fr.chm.
            HelpFilePath = ("Help\\eProtection_" + LanguageConvert(langTable.GetString("langID")) + ".chm");

            // The Edit button's X position comes from the "exceptionX" resource string, with Y
            // fixed at 240; a missing string gives 0, and non-numeric text throws FormatException.
            this.buttonEdit.Location = new Point(Convert.ToInt32(langTable.GetString("exceptionX")), 240);
            // The link starts at the raw label3 length and spans the detail length, and its
            // LinkData is HelpFilePath, which label3_LinkClicked opens.
            label3.Links.Add(langTable.GetString("label3").Length, langTable.GetString("detail").Length, HelpFilePath);

            ToolTip toolTip2 = new System.Windows.Forms.ToolTip();
            toolTip2.Active = true;
            // When CheckXDBit.XD() returns 1, pictureBox2 replaces pictureBox1 and carries the
            // "XD" tooltip; otherwise pictureBox1 stays and gets "NOXD".
            if (CheckXDBit.XD() == 1)
            {
                pictureBox2.Visible = true;
                pictureBox1.Visible = false;
                toolTip2.SetToolTip(this.pictureBox2, langTable.GetString("XD"));
            }
            else
            {
                toolTip2.SetToolTip(this.pictureBox1, langTable.GetString("NOXD"));
            }

            #region XDCheck
            // Non-administrators get all four radios and the Edit button disabled, and label3 gets
            // the "label3part2" text in place of the linked text.
            if (!eProtectionCommonFunction.IsAdmin)//how i confirm account auth
            {
                radioPartialApp.Enabled = false;
                radioAlwaysOff.Enabled = false;
                radioAllApp.Enabled = false;
                radioMSOnly.Enabled = false;
                label3.Text = langTable.GetString("label3part2");
                buttonEdit.Enabled = false;
            }
            #endregion
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(eSecurity));
            this.labelMenu = new System.Windows.Forms.Label();
            this.labelAbout = new System.Windows.Forms.Label();
            this.labelHelp = new System.Windows.Forms.Label();
            this.label_HeaderBorder = new System.Windows.Forms.Label();
            this.label_Header = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.buttonClose = new UniConsole.Template.AlririoButton();
            this.buttonMin = new UniConsole.Template.AlririoButton();
            this.radioMSOnly = new Alririo.Style.Controls.RadioButton();
            this.radioPartialApp = new Alririo.Style.Controls.RadioButton();
            this.radioAllApp = new Alririo.Style.Controls.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonEdit = new UniConsole.Template.AlririoButton();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.LinkLabel();
            this.radioAlwaysOff = new Alririo.Style.Controls.RadioButton();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelMenu
            // 
            this.labelMenu.BackColor = System.Drawing.Color.Transparent;
            this.labelMenu.Enabled = false;
            this.labelMenu.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.labelMenu.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.labelMenu.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(55)), ((System.Byte)(49)));
            this.labelMenu.Location = new System.Drawing.Point(455, 29);
            this.labelMenu.Name = "labelMenu";
            this.labelMenu.Size = new System.Drawing.Size(75, 56);
            this.labelMenu.TabIndex = 0;
            this.labelMenu.Text = "Menu";
            this.labelMenu.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.labelMenu.Visible = false;
            this.labelMenu.Click += new System.EventHandler(this.labelMenu_Click);
            this.labelMenu.MouseEnter += new System.EventHandler(this.label_MouseEnter);
            this.labelMenu.MouseLeave += new System.EventHandler(this.label_MouseLeave);
            // 
            // labelAbout
            // 
            this.labelAbout.BackColor = System.Drawing.Color.Transparent;
            this.labelAbout.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.labelAbout.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.labelAbout.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(55)), ((System.Byte)(49)));
            this.labelAbout.Location = new System.Drawing.Point(0, 45);
            this.labelAbout.Name = "labelAbout";
            this.labelAbout.Size = new System.Drawing.Size(50, 60);
            this.labelAbout.TabIndex = 1;
            this.labelAbout.Text = "About";
            this.labelAbout.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.labelAbout.Click += new System.EventHandler(this.labelAbout_Click);
            this.labelAbout.MouseEnter += new System.EventHandler(this.label_MouseEnter);
            this.labelAbout.MouseLeave += new System.EventHandler(this.label_MouseLeave);
            // 
            // labelHelp
            // 
            this.labelHelp.BackColor = System.Drawing.Color.Transparent;
            this.labelHelp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.labelHelp.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.labelHelp.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(55)), ((System.Byte)(49)));
            this.labelHelp.Location = new System.Drawing.Point(560, 29);
            this.labelHelp.Name = "labelHelp";
            this.labelHelp.Size = new System.Drawing.Size(47, 56);
            this.labelHelp.TabIndex = 2;
            this.labelHelp.Text = "Help";
            this.labelHelp.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.labelHelp.Click += new System.EventHandler(this.labelHelp_Click);
            this.labelHelp.MouseEnter += new System.EventHandler(this.label_MouseEnter);
            this.labelHelp.MouseLeave += new System.EventHandler(this.label_MouseLeave);
            // 
            // label_HeaderBorder
            // 
            this.label_HeaderBorder.BackColor = System.Drawing.Color.Transparent;
            this.label_HeaderBorder.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label_HeaderBorder.ForeColor = System.Drawing.Color.Black;
            this.label_HeaderBorder.Location = new System.Drawing.Point(0, 0);
            this.label_HeaderBorder.Name = "label_HeaderBorder";
            this.label_HeaderBorder.Size = new System.Drawing.Size(615, 20);
            this.label_HeaderBorder.TabIndex = 16;
            this.label_HeaderBorder.Text = "Alririo eProtection";
            this.label_HeaderBorder.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label_HeaderBorder.MouseUp += new System.Windows.Forms.MouseEventHandler(this.label_HeaderBorder_MouseUp);
            this.label_HeaderBorder.MouseMove += new System.Windows.Forms.MouseEventHandler(this.label_HeaderBorder_MouseMove);
            this.label_HeaderBorder.MouseDown += new System.Windows.Forms.MouseEventHandler(this.label_HeaderBorder_MouseDown);
            // 
            // label_Header
            // 
            this.label_Header.BackColor = System.Drawing.Color.Transparent;
            this.label_Header.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label_Header.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(1)), ((System.Byte)(78)), ((System.Byte)(68)));
            this.label_Header.Location = new System.Drawing.Point(38, 120);
            this.label_Header.Name = "label_Header";
            this.label_Header.Size = new System.Drawing.Size(210, 30);
            this.label_Header.TabIndex = 17;
            this.label_Header.Text = "Alririo eProtection";
            this.label_Header.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // panel1
            //
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(650, 19);
            this.panel1.TabIndex = 42;
            this.panel1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseUp);
            this.panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
            this.panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDown);
            // 
            // buttonClose
            // 
            this.buttonClose.EntireBmp = ((System.Drawing.Bitmap)(resources.GetObject("buttonClose.EntireBmp")));
            this.buttonClose.Location = new System.Drawing.Point(584, 4);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(23, 13);
            this.buttonClose.StateNumber = 3;
            this.buttonClose.TabIndex = 43;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            this.buttonClose.MouseEnter += new System.EventHandler(this.buttonClose_MouseEnter);
            this.buttonClose.MouseLeave += new System.EventHandler(this.buttonClose_MouseLeave);
            // 
            // buttonMin
            // 
            this.buttonMin.EntireBmp = ((System.Drawing.Bitmap)(resources.GetObject("buttonMin.EntireBmp")));
            this.buttonMin.Location = new System.Drawing.Point(564, 4);
            this.buttonMin.Name = "buttonMin";
            this.buttonMin.Size = new System.Drawing.Size(23, 13);
            this.buttonMin.StateNumber = 3;
            this.buttonMin.TabIndex = 44;
            this.buttonMin.Click += new System.EventHandler(this.buttonMin_Click);
            this.buttonMin.MouseEnter += new System.EventHandler(this.buttonMin_MouseEnter);
            this.buttonMin.MouseLeave += new System.EventHandler(this.buttonMin_MouseLeave);
            // 
            // radioMSOnly
            // 
            this.radioMSOnly.AutoResize = false;
            this.radioMSOnly.BackColor = System.Drawing.Color.White;
            this.radioMSOnly.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.radioMSOnly.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(1)), ((System.Byte)(127)), ((System.Byte)(1)));
            this.radioMSOnly.Location = new System.Drawing.Point(165, 220);
            this.radioMSOnly.Name = "radioMSOnly";
            this.radioMSOnly.Size = new System.Drawing.Size(420, 20);
            this.radioMSOnly.TabIndex = 45;
            this.radioMSOnly.Text = "Low (OS components)";
            // 
            // radioPartialApp
            // 
            this.radioPartialApp.AutoResize = false;
            this.radioPartialApp.BackColor = System.Drawing.Color.White;
            this.radioPartialApp.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.radioPartialApp.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(1)), ((System.Byte)(127)), ((System.Byte)(1)));
            this.radioPartialApp.Location = new System.Drawing.Point(165, 240);
            this.radioPartialApp.Name = "radioPartialApp";
            this.radioPartialApp.Size = new System.Drawing.Size(395, 20);
            this.radioPartialApp.TabIndex = 46;
            this.radioPartialApp.Text = "High (All executables, allowing exceptions) ";
            // 
            // radioAllApp
            // 
            this.radioAllApp.AutoResize = false;
            this.radioAllApp.BackColor = System.Drawing.Color.White;
            this.radioAllApp.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.radioAllApp.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(1)), ((System.Byte)(127)), ((System.Byte)(1)));
            this.radioAllApp.Location = new System.Drawing.Point(150, 415);
            this.radioAllApp.Name = "radioAllApp";
            this.radioAllApp.Size = new System.Drawing.Size(360, 20);
            this.radioAllApp.TabIndex = 51;
            this.radioAllApp.Text = "Ultra High (All executables, no exception allowed)";
            this.radioAllApp.Visible = false;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.White;
            this.label1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(55)), ((System.Byte)(49)));
            this.label1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label1.Location = new System.Drawing.Point(165, 180);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(440, 20);
            this.label1.TabIndex = 48;
            this.label1.Text = "Please select the protection level (protection scope)";
            // 
            // buttonEdit
            // 
            this.buttonEdit.EntireBmp = ((System.Drawing.Bitmap)(resources.GetObject("buttonEdit.EntireBmp")));
            this.buttonEdit.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.buttonEdit.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(55)), ((System.Byte)(49)));
            this.buttonEdit.Location = new System.Drawing.Point(425, 240);
            this.buttonEdit.Name = "buttonEdit";
            this.buttonEdit.Size = new System.Drawing.Size(90, 23);
            this.buttonEdit.StateNumber = 4;
            this.buttonEdit.TabIndex = 0;
            this.buttonEdit.Text = "Exceptions...";
            this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
            this.buttonEdit.MouseEnter += new System.EventHandler(this.buttonEdit_MouseEnter);
            this.buttonEdit.MouseLeave += new System.EventHandler(this.buttonEdit_MouseLeave);
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.White;
            this.label2.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(55)), ((System.Byte)(49)));
            this.label2.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label2.Location = new System.Drawing.Point(165, 290);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(300, 20);
            this.label2.TabIndex = 49;
            this.label2.Text = "Note:";
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(55)), ((System.Byte)(49)));
            this.label3.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label3.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
            this.label3.Location = new System.Drawing.Point(165, 310);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(260, 80);
            this.label3.TabIndex = 50;
            this.label3.Text = "Some applications may terminate abnormally if you select High.";
            this.label3.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.label3_LinkClicked);
            // 
            // radioAlwaysOff
            //
            this.radioAlwaysOff.AutoResize = false;
            this.radioAlwaysOff.BackColor = System.Drawing.Color.White;
            this.radioAlwaysOff.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.radioAlwaysOff.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(1)), ((System.Byte)(127)), ((System.Byte)(1)));
            this.radioAlwaysOff.Location = new System.Drawing.Point(165, 200);
            this.radioAlwaysOff.Name = "radioAlwaysOff";
            this.radioAlwaysOff.Size = new System.Drawing.Size(425, 20);
            this.radioAlwaysOff.TabIndex = 53;
            this.radioAlwaysOff.Text = "None (Disable protection)";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(20, 195);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(120, 105);
            this.pictureBox1.TabIndex = 54;
            this.pictureBox1.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(25, 195);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(120, 130);
            this.pictureBox2.TabIndex = 55;
            this.pictureBox2.TabStop = false;
            this.pictureBox2.Visible = false;
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.Location = new System.Drawing.Point(517, 280);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(85, 165);
            this.pictureBox3.TabIndex = 56;
            this.pictureBox3.TabStop = false;
            //
            //linkLabel1
            //
            this.linkLabel1.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.linkLabel1.Location = new System.Drawing.Point(275, 330);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(85, 30);
            this.linkLabel1.TabIndex = 0;
            //
            //panel2
            //
            this.panel2.BackColor = System.Drawing.Color.Transparent;
            this.panel2.Controls.Add(this.labelAbout);
            this.panel2.Location = new System.Drawing.Point(515, 25);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(50, 105);
            this.panel2.TabIndex = 57;
            this.panel2.Click += new System.EventHandler(this.panel2_Click);
            this.panel2.Paint += new System.Windows.Forms.PaintEventHandler(this.panel2_Paint);
            this.panel2.MouseEnter += new System.EventHandler(this.panel2_MouseEnter);
            this.panel2.MouseLeave += new System.EventHandler(this.panel2_MouseLeave);
            // 
            // eSecurity
            // 
            this.AllowDrop = true;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new System.Drawing.Size(615, 450);
            this.Controls.Add(this.panel2);            
            this.Controls.Add(this.pictureBox3);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.radioAlwaysOff);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.buttonEdit);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.radioAllApp);
            this.Controls.Add(this.radioPartialApp);
            this.Controls.Add(this.radioMSOnly);
            this.Controls.Add(this.buttonMin);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.label_Header);
            this.Controls.Add(this.label_HeaderBorder);
            this.Controls.Add(this.labelHelp);
            this.Controls.Add(this.labelMenu);
            this.Controls.Add(this.panel1);            
            this.Controls.Add(this.label3);
            this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "eSecurity";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Alririo eProtection";
            this.Load += new System.EventHandler(this.eSecurity_Load);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// Shared by labelMenu, labelAbout and labelHelp, so sender is cast to Label; hovering
        /// raises the font from 9 to 10 points and MouseLeave sets it back to 9, the designer size.
        /// </summary>
        private void label_MouseEnter(object sender, System.EventArgs e)
        {
            Label lb = (Label)sender;
            lb.Cursor = Cursors.Hand;
            lb.ForeColor = Color.FromArgb(0, 55, 49);
            lb.Font = new Font("Arial", 10, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
        }

        private void label_MouseLeave(object sender, System.EventArgs e)
        {
            Label lb = (Label)sender;
            lb.Cursor = Cursors.Default;
            lb.ForeColor = Color.FromArgb(0, 55, 49);
            lb.Font = new Font("Arial", 9, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
        }

        /// <summary>
        /// Only the part before the first '-' picks the case, except for Chinese, where the whole
        /// tag decides. The listed neutral languages return their two-letter code, and anything
        /// else, including an empty string, returns "en-US".
        /// </summary>
        private string LanguageConvert(string OrigLanguage)
        {
            string[] splitLanguage = OrigLanguage.Split('-');
            switch (splitLanguage[0])
            {
                case "zh":
                    // zh-CHT, zh-TW and zh-HK map to zh-TW, while zh-CN and zh-CHS map to zh-CHS;
                    // any other Chinese tag, such as zh-SG, falls back to en-US.
                    if (OrigLanguage.Equals("zh-CHT") || OrigLanguage.Equals("zh-TW") || OrigLanguage.Equals("zh-HK"))
                    {
                        return "zh-TW";
                    }
                    else if (OrigLanguage.Equals("zh-CN") || OrigLanguage.Equals("zh-CHS"))
                    {
                        return "zh-CHS";
                    }
                    else
                    {
                        return "en-US";
                    }
                case "en":
                    return "en-US";
                case "de":
                    return "de";
                case "es":
                    return "es";
                case "fr":
                    return "fr";
                case "it":
                    return "it";
                case "nl":
                    return "nl";
                case "pt":
                    return "pt";
                case "sv":
                    return "sv";
                default:
                    return "en-US";
            }
        }

        [STAThread]
        static void Main()
        {
            // When an earlier instance is running, its window is restored and brought to the front
            // instead of opening a second form.
            System.Diagnostics.Process prior = RunningInstance();
            if (prior == null)
                Application.Run(new eSecurity());
            else
            {
                ShowWindow((uint)prior.MainWindowHandle.ToInt32(), (int)ShowWindowConstants.SW_RESTORE);
                SetForegroundWindow((uint)prior.MainWindowHandle.ToInt32());
            }
        }

        #region Form processing
        #region Close, Min
        /// <summary>
        /// The checked radio is mapped to a DepSetting; with none checked the value stays
        /// CurrentSetting, so nothing is written. The window closes in every case, including
        /// Cancel.
        /// </summary>
        private void buttonClose_Click(object sender, System.EventArgs e)
        {
            DepSetting xbRadioStatus = CurrentSetting;
            // 選擇的XDB機制，是否與先前不同
            if (radioAlwaysOff.Checked)
            {
                xbRadioStatus = DepSetting.AlwaysOff;
            }
            else if (radioMSOnly.Checked)
            {
                xbRadioStatus = DepSetting.OptIn;
            }
            else if (radioPartialApp.Checked)
            {
                xbRadioStatus = DepSetting.OptOut;

            }
            else if (radioAllApp.Checked)
            {
                xbRadioStatus = DepSetting.AlwaysOn;
            }
            if (xbRadioStatus != CurrentSetting)
            {
                //設定client的nxBit setting字串的內容，再傳給C++去執行
                client.strNxBitSetting = xbRadioStatus.ToString();

                // 是否立即重開機
                ResourceManager langTable = new ResourceManager(typeof(eSecurity));
                // Yes/No/Cancel with No as the default. No runs bootcfg without waiting for it.
                // Yes waits for bootcfg and then restarts. Cancel runs nothing.
                DialogResult result1 = MessageBox.Show(langTable.GetString("restart"), langTable.GetString("restartTitle"), System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Warning, System.Windows.Forms.MessageBoxDefaultButton.Button2);
                if (result1 != DialogResult.Cancel)
                {
                    // 改boot.ini、廣播boot.ini訊息
                    Process p = new Process();
                    p.StartInfo.FileName = "bootcfg";
                    p.StartInfo.Arguments = bootcfgString;
                    p.StartInfo.CreateNoWindow = true;
                    p.Start();

                    if (result1 == DialogResult.Yes)
                    {
                        // The restart waits until bootcfg has written the change.
                        p.WaitForExit();
                        // 重開機
                        p.StartInfo.FileName = "shutdown";
                        // The same Process object is reused with new StartInfo; "-r -t 0" asks
                        // shutdown for an immediate restart.
                        p.StartInfo.Arguments = "-r -t 0";
                        p.Start();
                    }
                }
            }
            Close();
        }
        /// <summary>
        /// The borderless form has no caption buttons, so this custom button stands in for
        /// minimize.
        /// </summary>
        private void buttonMin_Click(object sender, System.EventArgs e)
        {
            WindowState = FormWindowState.Minimized;
        }
        #endregion Close, Min

        #region MouseDrag
        /// <summary>
        /// Records the grab point so later moves can be measured from it.
        /// </summary>
        private void panel1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) // 移至指定位置
        {
            bBorderPanelClick = true;
            iForm_x = e.X;
            iForm_y = e.Y;
        }
        private void panel1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e) // 取消移動
        {
            bBorderPanelClick = false;
            iTotalMovement = 0;
        }
        /// <summary>
        /// Because panel1 moves with the form, e.X - iForm_x is the drag distance. For example, a
        /// grab at (10,5) and a mouse at (14,8) move the window by (4,3). The move is applied to
        /// Form.ActiveForm rather than this form.
        /// </summary>
        private void panel1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e) // 按著時，滑鼠移動距離
        {
            if (bBorderPanelClick)
            {
                iTotalMovement = iTotalMovement + 1;
                if (iTotalMovement > 1)
                {
                    //新移動值=原始滑鼠座標值-(原始滑鼠座標-新滑鼠座標)
                    Form.ActiveForm.Location = new Point((Form.ActiveForm.Location.X + (e.X - iForm_x)),
                        (Form.ActiveForm.Location.Y + (e.Y - iForm_y)));
                    iTotalMovement = 0;
                }
            }
        }
        /// <summary>
        /// Same drag logic as panel1, sharing the same fields, so either strip can start or end a
        /// drag.
        /// </summary>
        private void label_HeaderBorder_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) // 移至指定位置
        {
            bBorderPanelClick = true;
            iForm_x = e.X;
            iForm_y = e.Y;
        }
        private void label_HeaderBorder_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e) // 取消移動
        {
            bBorderPanelClick = false;
            iTotalMovement = 0;
        }
        private void label_HeaderBorder_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e) // 按著時，滑鼠移動距離
        {
            if (bBorderPanelClick)
            {
                iTotalMovement = iTotalMovement + 1;
                if (iTotalMovement > 1)
                {
                    //新移動值=原始滑鼠座標值-(原始滑鼠座標-新滑鼠座標)
                    Form.ActiveForm.Location = new Point((Form.ActiveForm.Location.X + (e.X - iForm_x)),
                        (Form.ActiveForm.Location.Y + (e.Y - iForm_y)));
                    iTotalMovement = 0;
                }
            }
        }
        #endregion MouseDrag
        /// <summary>
        /// Opens the exceptions dialog modally and hands it the same client object this form uses.
        /// </summary>
        private void buttonEdit_Click(object sender, System.EventArgs e)
        {
            Form MyForm = new eSecuritySetting(client);//NEW form inherience main's value
            MyForm.ShowDialog();// show other form as singal mode
        }

        /// <summary>
        /// Works like buttonClose_Click, but appends /noexecute=&lt;setting&gt;" /ID 1 to
        /// bootcfgString instead of setting the client string. For example, OptOut appends
        /// /noexecute=OptOut" /ID 1. labelMenu is created hidden and disabled.
        /// </summary>
        private void labelMenu_Click(object sender, System.EventArgs e)
        {
            DepSetting xbRadioStatus = CurrentSetting;
            // 選擇的XDB機制，是否與先前不同
            if (radioAlwaysOff.Checked)
            {
                xbRadioStatus = DepSetting.AlwaysOff;
            }
            else if (radioMSOnly.Checked)
            {
                xbRadioStatus = DepSetting.OptIn;
            }
            else if (radioPartialApp.Checked)
            {
                xbRadioStatus = DepSetting.OptOut;

            }
            else if (radioAllApp.Checked)
            {
                xbRadioStatus = DepSetting.AlwaysOn;
            }
            if (xbRadioStatus != CurrentSetting)
            {
                this.bootcfgString += "/noexecute=" + xbRadioStatus.ToString() + "\" /ID 1";

                // 是否立即重開機

                ResourceManager langTable = new ResourceManager(typeof(eSecurity));
                DialogResult result1 = MessageBox.Show(langTable.GetString("restart"), langTable.GetString("restartTitle"), System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Warning, System.Windows.Forms.MessageBoxDefaultButton.Button2);
                if (result1 != DialogResult.Cancel)
                {
                    // 改boot.ini、廣播boot.ini訊息
                    Process p = new Process();
                    p.StartInfo.FileName = "bootcfg";
                    p.StartInfo.Arguments = bootcfgString;
                    p.StartInfo.CreateNoWindow = true;
                    p.Start();

                    if (result1 == DialogResult.Yes)
                    {
                        // The restart waits until bootcfg has written the change.
                        p.WaitForExit();
                        // 重開機
                        p.StartInfo.FileName = "shutdown";
                        p.StartInfo.Arguments = "-r -t 0";
                        p.Start();
                    }
                }
            }
            Close();
        }

        private void eSecurity_Load(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Shows the About dialog modally; panel2_Click does the same.
        /// </summary>
        private void labelAbout_Click(object sender, System.EventArgs e)
        {
            Form MyForm = new AboutDlg();
            MyForm.ShowDialog();
        }

        /// <summary>
        /// Set in the constructor; the Help label opens it, and it serves as label3's LinkData.
        /// </summary>
        private string HelpFilePath;

        /// <summary>
        /// Starts the .chm path set in the constructor as a process, so the file opens through
        /// whatever program it is associated with.
        /// </summary>
        private void labelHelp_Click(object sender, System.EventArgs e)
        {
            Process p = new Process();
            p.StartInfo.FileName = HelpFilePath;
            p.Start();
        }
        #endregion Form processing
        /// <summary>
        /// Treats HelpFilePath as a folder and opens eProtection.chm inside it.
        /// </summary>
        private void Detail_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            Process p = new Process();
            p.StartInfo.FileName = HelpFilePath + "\\eProtection.chm";
            p.Start();
        }

        /// <summary>
        /// Marks the clicked link as visited, then starts its LinkData, which is the help path.
        /// </summary>
        private void label3_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // Determine which link was clicked within the LinkLabel.
            this.label3.Links[label3.Links.IndexOf(e.Link)].Visited = true;

            // Display the appropriate link based on the value of the 
            // LinkData property of the Link object.
            System.Diagnostics.Process.Start(e.Link.LinkData.ToString());
        }

        private void panel2_Paint(object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// panel2 holds labelAbout, so hovering the panel changes labelAbout's font in the same way
        /// label_MouseEnter does: 10 points on enter and 9 points on leave.
        /// </summary>
        private void panel2_MouseEnter(object sender, System.EventArgs e)
        {
            panel2.Cursor = Cursors.Hand;
            labelAbout.ForeColor = Color.FromArgb(0, 55, 49);
            labelAbout.Font = new Font("Arial", 10, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
        }

        private void panel2_MouseLeave(object sender, System.EventArgs e)
        {
            panel2.Cursor = Cursors.Default;
            labelAbout.ForeColor = Color.FromArgb(0, 55, 49);
            labelAbout.Font = new Font("Arial", 9, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
        }

        /// <summary>
        /// Lets a click anywhere in panel2, not just on labelAbout itself, open the About dialog.
        /// </summary>
        private void panel2_Click(object sender, System.EventArgs e)
        {
            Form MyForm = new AboutDlg();
            MyForm.ShowDialog();
        }

        /// <summary>
        /// Each custom button shows a hand cursor while hovered; the matching MouseLeave handler
        /// restores the default cursor.
        /// </summary>
        private void buttonClose_MouseEnter(object sender, System.EventArgs e)
        {
            buttonClose.Cursor = Cursors.Hand;
        }

        private void buttonClose_MouseLeave(object sender, System.EventArgs e)
        {
            buttonClose.Cursor = Cursors.Default;
        }

        private void buttonMin_MouseEnter(object sender, System.EventArgs e)
        {
            buttonMin.Cursor = Cursors.Hand;
        }

        private void buttonMin_MouseLeave(object sender, System.EventArgs e)
        {
            buttonMin.Cursor = Cursors.Default;
        }

        private void buttonEdit_MouseEnter(object sender, System.EventArgs e)
        {
            buttonEdit.Cursor = Cursors.Hand;
        }

        private void buttonEdit_MouseLeave(object sender, System.EventArgs e)
        {
            buttonEdit.Cursor = Cursors.Default;
        }

    }
}
