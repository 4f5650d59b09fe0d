/*
 * Draws a button from one bitmap strip of equal-width frames, one per state, where StateNumber
 * sets how many frames the strip is divided into. Mouse and enable overrides update m_State and
 * request repaints, with bMouseDown keeping the pressed frame while the button is held. OnPaint
 * fills the background, stretches the current frame over the control and draws the text.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace UniConsole.Template
{
	/// <summary>
	/// Summary description for AlririoButton.
	/// </summary>
	public class AlririoButton : System.Windows.Forms.Button
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private enum ControlState
		{
			Normal = 0,
			Hover = 1,
			Pressed = 2,
			Disabled = 3
		}

		private ControlState m_State = ControlState.Normal;
		/// <summary>
		/// This stays null until assigned, because no strip is loaded by default; until then only
		/// the background and text are drawn.
		/// </summary>
		private Bitmap m_EntireBmp = null;
		/// <summary>
		/// This is the number of frames across m_EntireBmp. It must be non-zero whenever a bitmap
		/// is set, because DrawImage divides the strip's width by it.
		/// </summary>
		private int m_nNumState = 4;
		/// <summary>
		/// This is true from a press until the release or until the pointer leaves, so a hover
		/// event during a press keeps the pressed frame.
		/// </summary>
		private bool bMouseDown = false;

		public AlririoButton()
		{
			// This call is required by the Windows.Forms Designer.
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
			components = new System.ComponentModel.Container();
		}
		#endregion

		#region Accessor
		///
		/// Accessor
		///
		public Bitmap EntireBmp
		{
			get
			{
				return m_EntireBmp;
			}
			// Neither setter invalidates the control, so a new bitmap or frame count shows at the
			// next paint.
			set
			{
				m_EntireBmp = value;
			}
		}

		public int StateNumber
		{
			get
			{
				return m_nNumState;
			}
			set
			{
				m_nNumState = value;
			}
		}
		#endregion

		///
		/// Main Function
		///
		private void DrawImage(Graphics g)
		{
			int x = 0, y = 0, w = this.Width, h = this.Height;

			if( m_EntireBmp != null )
			{
				// Example: a 300-pixel strip with StateNumber 3 gives 100-pixel frames, and
				// Pressed (2) samples columns 200..299. The frame index is the state value, so the
				// strip needs a frame for each state the button reaches.
				int bw = m_EntireBmp.Width / m_nNumState;
				int bh = m_EntireBmp.Height;

				g.DrawImage( m_EntireBmp, new Rectangle(x, y, w, h), (int)m_State * bw, 0, bw, bh, GraphicsUnit.Pixel );
			}
		}

		private void DrawText(Graphics g)
		{
			SizeF sz, sz2;
			sz = g.MeasureString(this.Text, this.Font);
			sz2 = g.MeasureString("X", this.Font);
			int x = 0, y = 0;
			switch( base.TextAlign )
			{
				case ContentAlignment.BottomCenter:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.TopCenter:
					// Example: width 100 and text 40 wide give x = 30; right alignment gives 55.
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

			// Vertical placement uses the height of one "X", whatever TextAlign says.
			y = (this.Height - (int)sz2.Height) / 2;

			Brush b;

			if( this.Enabled )
			{
				// Every named state gets a fixed color, so ForeColor is drawn only for a state
				// value outside the four names.
				switch(m_State)
				{
					case ControlState.Normal:
						b = new SolidBrush(Color.FromArgb(25,60,60));
						break;
					case ControlState.Hover:
					case ControlState.Pressed:
						b = new SolidBrush(Color.FromArgb(25,60,60));
						break;
					case ControlState.Disabled:
						b = new SolidBrush(Color.FromArgb(100,100,100));
						break;
					default:
						b = new SolidBrush(this.ForeColor);
						break;
				}
			}
			else
				b = new SolidBrush(Color.FromArgb(100,100,100));

			g.DrawString(this.Text, this.Font, b, x, y);
			b.Dispose();
		}

		///
		/// Overrider
		///
		protected override void OnPaint( PaintEventArgs pe )
		{
			Graphics g = pe.Graphics;

			// The fill comes first so that transparent frame pixels show BackColor; base.OnPaint
			// is not called.
			Brush b = new SolidBrush(this.BackColor);
			g.FillRectangle( b, this.ClientRectangle );
			b.Dispose();

			DrawImage( g );
			DrawText( g );
		}

		/// <summary>
		/// The stored state changes here; the base repaints and raises EnabledChanged.
		/// </summary>
		protected override void OnEnabledChanged(EventArgs e)
		{
			if( this.Enabled )
			{
				m_State = ControlState.Normal;
			}
			else
			{
				m_State = ControlState.Disabled;
			}
			base.OnEnabledChanged (e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);

			bMouseDown = true;

			m_State = ControlState.Pressed;
			this.Invalidate();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			bMouseDown = false;
			// Set before the base raises Click, so that a handler disabling the button keeps the
			// disabled frame.
			m_State = ControlState.Hover;
			base.OnMouseUp (e);
			this.Invalidate();
		}

		protected override void OnMouseHover(EventArgs e)
		{
			base.OnMouseHover (e);

			// While the mouse button is held, hover leaves the pressed frame in place.
			if( !bMouseDown )
			{
				m_State = ControlState.Hover;
			}
			this.Invalidate();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave (e);
			// Clearing the flag here means that after a release outside the control, hover can
			// again set the hover frame.
			bMouseDown = false;

			m_State = ControlState.Normal;
			this.Invalidate();
		}
	}
}
