/*
 * Paints a check box from a strip of 13-pixel images cut into an ImageList. It chooses the image
 * by Checked and by a normal, hover or pressed state that the mouse overrides keep in m_State.
 * OnPaint fills the background, draws the chosen image at the left edge and then draws the text
 * offset past it.
 */
using System;
using System.Drawing;
using System.Resources;
using System.ComponentModel;
using System.Windows.Forms;
using Alririo.Style.Controls.Properties;

namespace Alririo.Style.Controls
{
	/// <summary>
	/// Summary description for CheckBox.
	/// </summary>
	public class CheckBox : System.Windows.Forms.CheckBox
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;
		/// <summary>
		/// DrawCheck maps only NORMAL, HOVER and PRESSED to images.
		/// </summary>
		private enum ButtonStates
		{
			NORMAL = 0,
			HOVER = 1,
			PRESSED = 2,
			DISABLED = 3
		}

		private System.Windows.Forms.ImageList _checkBoxImage = null;
		private ButtonStates m_State = ButtonStates.NORMAL;
		/// <summary>
		/// This is the text's offset from the left edge: the image width plus 3, so 16 pixels for
		/// 13-pixel images.
		/// </summary>
		private int offsetX = 0;

		public CheckBox()
		{
			//
			// Required for Windows Form Designer support
			//
			this.components = null;
			// InitializeComponent creates the container, so the ImageList built below is
			// registered in it and disposed by Dispose. The container must exist before that
			// ImageList is constructed.
			InitializeComponent();
			// With UserPaint the control paints its face through OnPaint instead of leaving it to
			// the system.
			this.SetStyle(ControlStyles.UserPaint, true);
			this.UpdateStyles();

			ResourceManager rm = new ResourceManager(typeof(Resources).FullName,typeof(Resources).Assembly);
			_checkBoxImage = new ImageList(this.components);
			this.Font = new System.Drawing.Font("Arial", 10, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			_checkBoxImage.ImageSize = new Size(13, 13);
			// AddStrip cuts the bitmap into images of ImageSize width; for example, a
			// 104-pixel-wide strip yields eight images, indexes 0 to 7.
			_checkBoxImage.Images.AddStrip((Bitmap)rm.GetObject("CheckBox"));
			offsetX = _checkBoxImage.ImageSize.Width + 3;
		}

		private void DrawText(Graphics g, Rectangle rect) 
		{ 
			SizeF textSize;
			textSize = new SizeF();
			int textWidth = rect.Width - offsetX;
			textSize = g.MeasureString(this.Text, this.Font, textWidth, StringFormat.GenericDefault);
			float textTop = ((float)rect.Height - textSize.Height) / 2.0f;
			// textHeight holds the rounded measured width of the text, which becomes the width of
			// the drawing area.
			int textHeight = Convert.ToInt32(textSize.Width);
			// A line count is estimated from that width plus the offset. Example: text 150 pixels
			// wide in a 100-pixel control gives (150 + 16) / 100 + 1 = 2, which doubles the area's
			// height.
			int lineNo = ((textHeight + offsetX) / rect.Width) + 1;
			RectangleF textArea = new RectangleF(rect.Left + offsetX, rect.Top + textTop - 1 , textHeight, textSize.Height * lineNo);
			// Text is always drawn in black, independent of ForeColor and Enabled.
			Brush textBrush = new SolidBrush(System.Drawing.Color.Black);
			g.DrawString(this.Text, this.Font, textBrush, textArea, StringFormat.GenericDefault);
			textBrush.Dispose();
		}

		private void DrawCheck(Graphics g)
		{
			System.Drawing.Image checkImage = null;
			// Checked images use indexes 4 to 6 and unchecked images use 0 to 2, each group
			// ordered normal, hover, pressed.
			if (this.Checked == true)
			{
				switch (m_State)
				{
					case ButtonStates.NORMAL:
						checkImage = _checkBoxImage.Images[4]; 
						break;
					case ButtonStates.HOVER:
						checkImage = _checkBoxImage.Images[5]; 
						break;
					case ButtonStates.PRESSED:
						checkImage = _checkBoxImage.Images[6];
						break;
				}
			}
			else
			{
				switch (m_State)
				{
					case ButtonStates.NORMAL:
						checkImage = _checkBoxImage.Images[0]; 
						break;
					case ButtonStates.HOVER:
						checkImage = _checkBoxImage.Images[1]; 
						break;
					case ButtonStates.PRESSED:
						checkImage = _checkBoxImage.Images[2];
						break;
				}
			}	
			// The image sits at the left edge and is centered vertically; for example, a height of
			// 20 and a 13-pixel image give y = 3.
			g.DrawImage(checkImage, 0, (this.Height - checkImage.Height ) / 2, checkImage.Width, checkImage.Height);
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			// base.OnPaint runs first, and the background fill below then covers whatever it drew.
			base.OnPaint(pe);
			Graphics g = pe.Graphics;
			Rectangle rc = this.ClientRectangle;

			Brush b = new SolidBrush(this.BackColor);
			g.FillRectangle( b, rc );
			b.Dispose();

			DrawCheck(g);
			DrawText(g, rc);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave (e);
			// Refresh repaints synchronously, so each mouse handler calls it only when the state
			// actually changes.
			if( m_State != ButtonStates.NORMAL )
			{
				this.m_State = ButtonStates.NORMAL;
				this.Refresh();
			}

		}

		protected override void OnMouseHover(EventArgs e)
		{
			base.OnMouseHover (e);
			if( m_State != ButtonStates.HOVER )
			{
				this.m_State = ButtonStates.HOVER;
				this.Refresh();
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);

			if( m_State != ButtonStates.PRESSED )
			{
				this.m_State = ButtonStates.PRESSED;
				this.Refresh();
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);
			// Released over the control, it shows the hover image again.
			if( m_State != ButtonStates.HOVER )
			{
				this.m_State = ButtonStates.HOVER;
				this.Refresh();
			}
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
