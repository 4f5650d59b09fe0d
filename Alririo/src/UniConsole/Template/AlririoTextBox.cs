/*
 * A borderless text box whose one-pixel frame is painted by hand after every window message. The
 * mouse and focus overrides switch the frame color between a resting, an active and a hover value.
 * Changing the color field only affects what the next message's drawing uses, because nothing else
 * repaints the frame.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace UniConsole.Template
{
	/// <summary>
	/// Summary description for AlririoTextBox.
	/// </summary>
	public class AlririoTextBox : System.Windows.Forms.TextBox
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;
		private Color borderColor;

		public AlririoTextBox()
		{
			//
			// Required for Windows Form Designer support
			//
			this.components = null;
			this.InitializeComponent();

			// This is the resting color; it is restored when focus is lost or when the pointer
			// leaves an unfocused box.
			borderColor = Color.FromArgb(1,144,105);
			this.Font = new Font("Arial", 10, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.BorderStyle = BorderStyle.None;
			// With AutoSize off, the fixed 20-pixel height below applies instead of one derived
			// from the font.
			this.AutoSize = false;
			this.Size = new System.Drawing.Size(100, 20);
			this.Invalidate( );
		}

		[DllImport("user32", EntryPoint = "GetWindowDC")]
		public static extern IntPtr GetWindowDC(IntPtr hWnd);

		[DllImport("user32", EntryPoint = "ReleaseDC")]
		private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

		/// <summary>
		/// The default handling runs first, and the border is then drawn through a window DC, so it
		/// covers the whole window rectangle and is redrawn after every message. The DC is released
		/// each time.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
			IntPtr hdc = GetWindowDC(this.Handle);
			Graphics g = Graphics.FromHdc(hdc);
			Rectangle rc = new Rectangle(0, 0, this.Width, this.Height);

			ControlPaint.DrawBorder(g, rc, borderColor, ButtonBorderStyle.Solid);
			g.Dispose();
			ReleaseDC(this.Handle, hdc);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged (e);
			this.Invalidate();
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged (e);
			this.Invalidate();
		}

		protected override void OnStyleChanged(EventArgs e)
		{
			base.OnStyleChanged (e);
			// Each style update ends with the base border set to FixedSingle, whatever BorderStyle
			// was assigned before it.
			base.BorderStyle = BorderStyle.FixedSingle;
		}

		protected override void OnMouseHover(EventArgs e)
		{
			base.OnMouseHover (e);

			// MouseHover arrives after the pointer rests, so this color replaces the one
			// OnMouseEnter set once that delay has passed.
			borderColor = Color.FromArgb(191,221,217);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave (e);
			
			// A focused box goes back to the active color that OnGotFocus uses, not to the resting
			// one.
			if( !this.Focused )
				borderColor = Color.FromArgb(1,144,105);
			else
				borderColor = Color.FromArgb(0,80,70);
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter (e);

			borderColor = Color.FromArgb(0,80,70);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus (e);
			borderColor = Color.FromArgb(0,80,70);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus (e);
			borderColor = Color.FromArgb(1,144,105);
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
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
