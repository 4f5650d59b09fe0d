using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Alririo.Style.Controls
{
	/// <summary>
	/// Summary description for PushButton2.
	/// </summary>
	public class PushButton2 : System.Windows.Forms.Button
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;

		private ButtonStates m_State;
		private Bitmap m_NormalBmp;
		private Bitmap m_HoverBmp;
		private Bitmap m_PressBmp;
		private Bitmap m_DisableBmp;
		private bool m_bAutoSize;

		/// <summary>
		/// Button state
		/// </summary>
		private enum ButtonStates
		{
			NORMAL = 0,
			HOVER = 1,
			PRESSED = 2,
			DISABLED = 3
		}

		public PushButton2()
		{
			components = null;
			m_State = ButtonStates.NORMAL;
			m_NormalBmp = null;
			m_HoverBmp = null;
			m_PressBmp = null;
			m_DisableBmp = null;
			m_bAutoSize = false;
			InitializeComponent();

			// Load default bitmap
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager("Alririo.Style.Controls.Properties.Resources",typeof(Alririo.Style.Controls.Properties.Resources).Assembly);
			this.m_NormalBmp = (Bitmap)resources.GetObject("PushButton");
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		}
		#endregion

		/// <summary>
		/// Draw bitmap
		/// </summary>
		/// <param name="g"></param>
		private void DrawImage(Graphics g)
		{
			int left = 0, top = 0, width = this.Width, height = this.Height;
			// Each state draws only its own bitmap. If that bitmap is null, nothing is drawn and
			// only the back color shows. By default only the normal bitmap is loaded.
			if(m_State == ButtonStates.NORMAL && m_NormalBmp != null)
			{
				int wSrc = m_NormalBmp.Width;
				int hSrc = m_NormalBmp.Height;
				// This branch runs only in the NORMAL state, so (int)m_State is 0 and the source
				// rectangle starts at x 0. The whole bitmap is stretched over the control.
				g.DrawImage(m_NormalBmp, new Rectangle(left, top, width, height), (int)m_State * wSrc, 0, wSrc, hSrc, GraphicsUnit.Pixel);
			}
			if(m_State == ButtonStates.HOVER && m_HoverBmp != null)
			{
				int wSrc = m_HoverBmp.Width;
				int hSrc = m_HoverBmp.Height;
				g.DrawImage(m_HoverBmp, new Rectangle(left, top, width, height), 0, 0, wSrc, hSrc, GraphicsUnit.Pixel);
			}
			if(m_State == ButtonStates.PRESSED && m_PressBmp != null)
			{
				int wSrc = m_PressBmp.Width;
				int hSrc = m_PressBmp.Height;
				g.DrawImage(m_PressBmp, new Rectangle(left, top, width, height), 0, 0, wSrc, hSrc, GraphicsUnit.Pixel);
			}
			if(m_State == ButtonStates.DISABLED && m_DisableBmp != null)
			{
				int wSrc = m_DisableBmp.Width;
				int hSrc = m_DisableBmp.Height;
				g.DrawImage(m_DisableBmp, new Rectangle(left, top, width, height), 0, 0, wSrc, hSrc, GraphicsUnit.Pixel);
			}
		}

		/// <summary>
		/// Draw Text Content
		/// </summary>
		/// <param name="g"></param>
		private void DrawText(Graphics g)
		{
			SizeF size = g.MeasureString(this.Text, this.Font);
			// The caption is centred vertically by the height of one "X" line, not the measured
			// caption, so a caption of several lines is placed as if it had one. For example,
			// height 30 and line height 14 give y 8.
			SizeF szText = g.MeasureString("X", this.Font);
			int x = 0, y = 0;

			switch(this.TextAlign)
			{
				case ContentAlignment.TopCenter: // Fall thru
				case ContentAlignment.MiddleCenter: // Fall thru
				case ContentAlignment.BottomCenter:
					// Example: width 100 and caption width 40 give x 30. The left and right
					// alignments keep a 5-pixel margin instead.
					x = (this.Width - (int)size.Width) / 2;
					break;
				case ContentAlignment.TopLeft: // Fall thru
				case ContentAlignment.MiddleLeft: // Fall thru
				case ContentAlignment.BottomLeft:
					x = 5;
					break;
				case ContentAlignment.TopRight: // Fall thru
				case ContentAlignment.MiddleRight: // Fall thru
				case ContentAlignment.BottomRight:
					x = this.Width - (int)size.Width - 5;
					break;
			}
			y = (this.Height - (int)szText.Height) / 2;

			Brush brush;
			// Disabled captions use a fixed gray and ignore ForeColor.
			if(this.Enabled == true)
				brush = new SolidBrush(this.ForeColor);
			else
				brush = new SolidBrush(Color.FromArgb(100, 100, 100));
		
			g.DrawString(this.Text, this.Font, brush, x, y);
			brush.Dispose();
		}

		/// <summary>
		/// The event handler called when control's size changed
		/// </summary>
		/// <param name="e"></param>
		protected override void OnSizeChanged(EventArgs e)
		{
			// Setting Size raises this handler again. The second time, the size already matches
			// the bitmap, so the assignment changes nothing.
			if(m_bAutoSize == true && m_NormalBmp != null)
			{
				this.Size = new Size(m_NormalBmp.Width, m_NormalBmp.Height);
			}
			base.OnSizeChanged (e);
		}
	
		/// <summary>
		/// Called when Paint
		/// </summary>
		/// <param name="pe"></param>
		protected override void OnPaint(PaintEventArgs pe)
		{
			Graphics g = pe.Graphics;
			// The back color is filled first so it shows wherever the state has no bitmap. The
			// base paint is not called, so none of the Button's own drawing appears.
			using(SolidBrush brush = new SolidBrush(this.BackColor))
				g.FillRectangle(brush, this.ClientRectangle);
			DrawImage(g);
			DrawText(g);
		}

		/// <summary>
		/// The event handler called when control Enabled propery changed.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnEnabledChanged(EventArgs e)
		{
			// Re-enabling always returns to NORMAL, even with the mouse over the control.
			if(this.Enabled == true)
				m_State = ButtonStates.NORMAL;
			else
				m_State = ButtonStates.DISABLED;
			this.Invalidate();
			base.OnEnabledChanged (e);
		}

		/// <summary>
		/// The event handler called when mouse down
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);
			// A disabled button keeps its DISABLED state but is still repainted.
			if(this.Enabled == true)
				m_State = ButtonStates.PRESSED;
			this.Invalidate();
		}

		/// <summary>
		/// The event handler called when mouse up
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Set before the base raises Click, so that a handler disabling the button keeps the
			// disabled state.
			if(this.Enabled == true)
				m_State = ButtonStates.HOVER;
			base.OnMouseUp (e);
			this.Invalidate();
		}

		/// <summary>
		/// The event handler called when mouse hover
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseHover(EventArgs e)
		{
			base.OnMouseHover (e);
			if(this.Enabled == true)
				m_State = ButtonStates.HOVER;
			this.Invalidate();
		}

		/// <summary>
		/// The event handler called when mouse leave
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseLeave(EventArgs e)
		{
			// While disabled, the cursor and state are left as they are.
			if(this.Enabled == true)
			{
				base.OnMouseLeave (e);
				this.Cursor = Cursors.Default;
				m_State = ButtonStates.NORMAL;
			}
			this.Invalidate();
		}

		/// <summary>
		/// The event handler called when mouse enter
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseEnter(EventArgs e)
		{
			if(this.Enabled == true)
			{
				base.OnMouseEnter (e);
				this.Cursor = Cursors.Hand;
			}
			this.Invalidate();
		}

		/// <summary>
		/// If true, AutoSize enabled
		/// </summary>
		public bool AutoSize
		{
			get
			{
				return m_bAutoSize;
			}
			set
			{
				// This only affects later resizes and NormalBmp assignments. Setting it does not
				// resize the control now.
				m_bAutoSize = value;
			}
		}

		/// <summary>
		/// Normal Status bmp
		/// </summary>
		public Bitmap NormalBmp
		{
			get
			{
				return m_NormalBmp;
			}
			set
			{
				m_NormalBmp = value;
				// With auto-size on, the control takes the new bitmap's size at once.
				if(m_bAutoSize == true && m_NormalBmp != null)
				{
					this.Size = new Size(m_NormalBmp.Width, m_NormalBmp.Height);
				}
			}
		}

		/// <summary>
		/// Mouse Hover Status bmp
		/// </summary>
		public Bitmap HoverBmp
		{
			get
			{
				return m_HoverBmp;
			}
			set
			{
				m_HoverBmp = value;
			}
		}

		/// <summary>
		/// Mouse Pressed Status bmp
		/// </summary>
		public Bitmap PressBmp
		{
			get
			{
				return m_PressBmp;
			}
			set
			{
				m_PressBmp = value;
			}
		}

		/// <summary>
		/// Disabled Status bmp
		/// </summary>
		public Bitmap DisableBmp
		{
			get
			{
				return m_DisableBmp;
			}
			set
			{
				m_DisableBmp = value;
			}
		}
	}
}
