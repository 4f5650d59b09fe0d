using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Alririo.Style.Controls
{
	/// <summary>
	/// Summary description for HoverPictureBox.
	/// </summary>
	public class HoverPictureBox : System.Windows.Forms.PictureBox
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Shown while the pointer moves over the control; a null value leaves the box empty.
		/// </summary>
		[Category("Appearance"),Description("The image used in hover state")]
		public Image HoverImage
		{
			get { return hoverImage; }
			set { hoverImage = value; }
		}

		/// <summary>
		/// Put back when the pointer leaves; until the first leave, whatever Image was set before
		/// stays shown.
		/// </summary>
		[Category("Appearance"),Description("The image used in normal state")]
		public Image NormalImage
		{
			get { return normalImage; }
			set { normalImage = value; }
		}

		public int Blah
		{
			get
			{
				return blah;
			}
			set
			{
				blah = value;
			}
		}

		Image hoverImage = null;
		Image normalImage = null;
		int blah = 0;

		public HoverPictureBox()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.HoverPictureBox_MouseMove);
			this.MouseLeave += new System.EventHandler(this.HoverPictureBox_MouseLeave);
		}
		#endregion

		private void HoverPictureBox_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// This runs on every mouse move, setting the same image again each time.
			Image = HoverImage;
		}

		private void HoverPictureBox_MouseLeave(object sender, System.EventArgs e)
		{
			Image = NormalImage;
		}

	}
}
