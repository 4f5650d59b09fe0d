/*
 * Draws a Windows Forms button from bitmap strips that each hold four equal frames side by side,
 * one per state, and picks the frame by the integer value of the current state. The constructor
 * loads the default strips from the assembly resources. The mouse and enable overrides update the
 * shared m_State and request a repaint. OnPaint then fills the background, stretches either the
 * entire strip or the composed left, middle and right pieces over the control, and draws the text
 * on top. ComposeBmp chooses between those two drawing paths, and AutoSize makes the control take
 * the size of one frame of the entire strip.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Alririo.Style.Controls.Properties;

namespace Alririo.Style.Controls
{
	/// <summary>
	/// Summary description for Button.
	/// </summary>
	public class Button : System.Windows.Forms.Button
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		// button state
		private enum ButtonStates
		{
			/// <summary>
			/// The numeric values are frame indexes into each four-frame strip, so their order must
			/// match the order of the frames in the bitmaps.
			/// </summary>
			NORMAL = 0,
			HOVER = 1,
			PRESSED = 2,
			DISABLED = 3
		}
		//end enum

		private ButtonStates m_State;

		/// <summary>
		/// Holds one frame per state side by side; each frame is Width / 4 pixels wide.
		/// </summary>
		private Bitmap m_EntireBmp;
		private Bitmap m_LeftBmp;
		private Bitmap m_RightBmp;
		private Bitmap m_MiddleBmp;

		/// <summary>
		/// When true, DrawImage draws only the three pieces and ignores m_EntireBmp.
		/// </summary>
		private bool m_bComposeBmp;
		/// <summary>
		/// Read only by OnSizeChanged and the EntireBmp setter, so setting it does not resize the
		/// control by itself.
		/// </summary>
		private bool m_bAutoSize;
			
		#region Constructor
		public Button()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			m_State = ButtonStates.NORMAL;
			m_EntireBmp = null;
			m_LeftBmp = null;
			m_RightBmp = null;
			m_MiddleBmp = null;
			m_bComposeBmp = false;
			m_bAutoSize = false;

			// This uses the same resource base name as the Resources class. GetObject returns null
			// for a name the resources lack, which leaves that field null so DrawImage skips it.
			System.Resources.ResourceManager rm = new System.Resources.ResourceManager(typeof(Resources).FullName,typeof(Resources).Assembly);
			m_EntireBmp = (Bitmap)rm.GetObject( "Button" );
			m_LeftBmp = (Bitmap)rm.GetObject( "ButtonLeft" );
			m_RightBmp = (Bitmap)rm.GetObject( "ButtonRight" );
			m_MiddleBmp = (Bitmap)rm.GetObject( "ButtonMiddle" );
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
		}
		#endregion

		#endregion

		///
		/// Main Function
		/// 
		private void DrawImage(Graphics g)
		{
			int x = 0, y = 0, w = this.Width, h = this.Height;

			// On the composed path the left and right pieces keep one frame's width and the middle
			// piece stretches over the rest. Example: in a 120-pixel control with 40-pixel left
			// and right strips (10-pixel frames), left covers 0..10, right covers 110..120 and
			// middle covers 10..110.
			if( m_bComposeBmp == true)
			{
				if( m_LeftBmp != null )
				{
					int bw = m_LeftBmp.Width / 4;
					int bh = m_LeftBmp.Height;

					// draw left image part
					g.DrawImage( m_LeftBmp, new Rectangle(x, y, bw, h), new Rectangle((int)m_State * bw, 0, bw, bh), GraphicsUnit.Pixel );
					
					// Shifting x and shrinking w here keeps the middle piece from covering the
					// left piece.
					x += bw;
					w -= bw;
				}

				if( m_RightBmp != null )
				{
					int bw = m_RightBmp.Width / 4;
					int bh = m_RightBmp.Height;

					// The right edge is x + w because w has already been reduced by the left
					// piece's width.
					g.DrawImage( m_RightBmp, new Rectangle(x + w - bw, y, bw, h), new Rectangle((int)m_State * bw, 0, bw, bh), GraphicsUnit.Pixel );

					// draw right image part
					w -= bw;
				}
				
				if( m_MiddleBmp != null )
				{
					int bw = m_MiddleBmp.Width / 4;
					int bh = m_MiddleBmp.Height;

					// Only bw - 1 columns of the frame are sampled before they are stretched to
					// width w.
					g.DrawImage( m_MiddleBmp, new Rectangle(x, y, w, h), new Rectangle((int)m_State * bw, 0, bw-1, bh), GraphicsUnit.Pixel );	
				}

				// Because of this return, the entire strip is never drawn in composed mode, even
				// when all three pieces are null.
				return;
			}
			if( m_EntireBmp != null )
			{
				int bw = m_EntireBmp.Width / 4;
				int bh = m_EntireBmp.Height;

				// Without composing, one frame is stretched over the whole control. Example: a 400
				// by 30 strip gives 100-pixel frames, and HOVER (1) samples columns 100..199.
				g.DrawImage( m_EntireBmp, new Rectangle(x, y, w, h), (int)m_State * bw, 0, bw, bh, GraphicsUnit.Pixel );
			}
		}

		private void DrawText(Graphics g)
		{
			SizeF sz, sz2;
			sz = g.MeasureString(this.Text, this.Font);
			sz2 = g.MeasureString("X", this.Font);
			int x = 0, y = 0;
			// Only the horizontal part of TextAlign is used; the top, middle and bottom variants
			// all center the text vertically.
			switch( base.TextAlign )
			{
				case ContentAlignment.BottomCenter:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.TopCenter:
					// Example: a 100-pixel-wide control with text measuring 40 pixels gives x =
					// 30, and right alignment gives 100 - 40 - 5 = 55.
					x = (this.Width - (int)sz.Width) / 2;
					break;
				case ContentAlignment.BottomLeft:
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.TopLeft:
					x = 5;
					break;
				case ContentAlignment.BottomRight:
				case ContentAlignment.MiddleRight:
				case ContentAlignment.TopRight:
					x = this.Width - (int)sz.Width - 5;
					break;
			}

			// Centering uses the height of one "X" rather than of the whole text, so multi-line
			// text is placed as if it were one line. Example: a height of 30 and a 14-pixel line
			// give y = 8.
			y = (this.Height - (int)sz2.Height) / 2;

			Brush b;

			if( this.Enabled )
				b = new SolidBrush(this.ForeColor);
			else
				b = new SolidBrush(Color.FromArgb(100,100,100));

			g.DrawString(this.Text, this.Font, b, x, y);
			b.Dispose();
		}

		///
		/// Overrider
		///
		protected override void OnSizeChanged(EventArgs e)
		{
			// Setting Size here raises SizeChanged once more, but the nested call assigns the same
			// size, which raises no further change.
			if( m_bAutoSize && m_EntireBmp != null )
			{
				this.Size = new Size( m_EntireBmp.Width / 4, m_EntireBmp.Height );
			}

			base.OnSizeChanged (e);
		}

		protected override void OnPaint( PaintEventArgs pe )
		{
			Graphics g = pe.Graphics;

			// The background is filled first so that transparent parts of a frame show BackColor.
			// base.OnPaint is not called, so the standard button face is not drawn.
			Brush b = new SolidBrush(this.BackColor);
			g.FillRectangle( b, this.ClientRectangle );
			b.Dispose();

			DrawImage( g );
			DrawText( g );
		}

		/// <summary>
		/// m_State is set before the base raises EnabledChanged, so handlers and the next paint see
		/// the matching frame.
		/// </summary>
		protected override void OnEnabledChanged(EventArgs e)
		{
			if( this.Enabled )
			{
				m_State = ButtonStates.NORMAL;
			}
			else
			{
				m_State = ButtonStates.DISABLED;
			}
			base.OnEnabledChanged (e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);

			m_State = ButtonStates.PRESSED;
			this.Invalidate();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Set before the base raises Click, so that a handler disabling the button keeps the
			// disabled frame.
			m_State = ButtonStates.HOVER;
			base.OnMouseUp (e);
			this.Invalidate();
		}

		protected override void OnMouseHover(EventArgs e)
		{
			base.OnMouseHover (e);

			// MouseHover is raised only after the pointer rests over the control. The hover frame
			// therefore appears after that delay, and it replaces the pressed frame if the button
			// is still held.
			m_State = ButtonStates.HOVER;
			this.Invalidate();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave (e);

			m_State = ButtonStates.NORMAL;
			this.Invalidate();
		}

		#region Accessor
		
		public bool AutoSize
		{
			get
			{
				return m_bAutoSize;
			}
			
			set
			{
				m_bAutoSize = value;
			}
		}


		/// ------------------------
		/// member -- get/set contents of bmp.
		/// ------------------------
		public Bitmap EntireBmp
		{
			get
			{
				return m_EntireBmp;
			}
			set
			{
				// None of the bitmap setters invalidates; with AutoSize on, the frame size of the
				// new strip is applied here at once.
				m_EntireBmp = value;

				if( m_bAutoSize && m_EntireBmp != null )
				{
					this.Size = new Size( m_EntireBmp.Width / 4, m_EntireBmp.Height );
				}
			}
		}

		public Bitmap LeftBmp
		{
			get
			{
				return m_LeftBmp;
			}
			set
			{
				m_LeftBmp = value;
			}
		}

		public Bitmap RightBmp
		{
			get
			{
				return m_RightBmp;
			}
			set
			{
				m_RightBmp = value;
			}
		}

		public Bitmap MiddleBmp
		{
			get
			{
				return m_MiddleBmp;
			}
			set
			{
				m_MiddleBmp = value;
			}
		}

		public bool ComposeBmp
		{
			get
			{
				return m_bComposeBmp;
			}
			set
			{
				m_bComposeBmp = value;
			}
		}

		// return bitmap size
		public Size BitmapSize
		{
			get
			{
				// In composed mode this returns the control's own size; otherwise it reads
				// m_EntireBmp, which must then be non-null.
				if( m_bComposeBmp == true )
					return this.Size;

				return new Size( m_EntireBmp.Size.Width/4, m_EntireBmp.Size.Height );
			}
		}
		#endregion
	}
}
