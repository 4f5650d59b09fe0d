/*
 * Subclass of the standard radio button that paints itself: a 13-pixel glyph picked from an image
 * strip by the Checked flag and by m_State, with the text to its right. Mouse enter, hover, down,
 * up and leave events move m_State among NORMAL, HOVER and PRESSED and repaint through Refresh.
 * OnPaint fills the background, then draws the glyph, then the text. The strip is loaded once in
 * the constructor and disposed with the control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Alririo.Style.Controls
{
    /// <summary>
    /// Summary description for RadioButton.
    /// </summary>
    public class RadioButton : System.Windows.Forms.RadioButton
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;

        private enum ButtonStates
        {
            NORMAL = 0,
            HOVER = 1,
            PRESSED = 2,
            DISABLED = 3
        }

        public RadioButton()
        {
            components = null;
            imageListRadio = new ImageList();
            m_State = ButtonStates.NORMAL;
            offsetX = 0;

            InitializeComponent();

            // UserPaint makes the control leave drawing to this class's OnPaint, so the glyph and
            // text below replace the standard look.
            SetStyle(ControlStyles.UserPaint, true);
            this.UpdateStyles();

            System.Resources.ResourceManager resources = new System.Resources.ResourceManager("Alririo.Style.Controls.Properties.Resources",
                typeof(Alririo.Style.Controls.Properties.Resources).Assembly);
            // ImageSize must be set before AddStrip, which cuts the strip into 13-pixel-wide
            // frames. DrawRadio reads indexes up to 6, so the strip needs at least seven frames.
            imageListRadio.ImageSize = new Size(13, 13);
            imageListRadio.Images.AddStrip((Bitmap)resources.GetObject("RadioButton"));
            // Text starts after the glyph plus a 3-pixel gap: 13 + 3 = 16.
            offsetX = imageListRadio.ImageSize.Width + 3;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
                // The image list is created in the constructor and belongs to this control, so it
                // is released here along with the designer container.
                imageListRadio.Dispose();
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

	    private void DrawText(Graphics g, Rectangle rect)
	    {
		    // draw the string
		    SizeF size;
            size = new SizeF();
		    // Text wraps within the width left after the glyph, e.g. a 100-pixel client width
		    // leaves 84.
		    int width = rect.Width - offsetX;
		    size = g.MeasureString(this.Text, Font, width, StringFormat.GenericDefault);
		    // Centres the measured text block vertically; the value is negative when the text is
		    // taller than the control.
		    float y = (rect.Height - size.Height) / 2;
		    using(SolidBrush brush = new SolidBrush(Color.Black))
			    g.DrawString(this.Text, this.Font, brush, rect.Left + offsetX, rect.Top + y + 1, StringFormat.GenericDefault);
	    }

	    private void DrawRadio(Graphics g)
	    {
		    Image image = null;
		    // Checked frames are 4 to 6 and unchecked frames 0 to 2, each ordered normal, hover,
		    // pressed; frame 3 is not read.
		    if(this.Checked == true)
		    {
			    switch(m_State)
			    {
				    case ButtonStates.NORMAL:
					    image = imageListRadio.Images[4];
					    break;
				    case ButtonStates.HOVER:
					    image = imageListRadio.Images[5];
					    break;
				    case ButtonStates.PRESSED:
					    image = imageListRadio.Images[6];
					    break;
			    }
		    }
		    else
		    {
			    switch(m_State)
			    {
				    case ButtonStates.NORMAL:
					    image = imageListRadio.Images[0];
					    break;
				    case ButtonStates.HOVER:
					    image = imageListRadio.Images[1];
					    break;
				    case ButtonStates.PRESSED:
					    image = imageListRadio.Images[2];
					    break;
			    }
		    }
		    // The glyph sits at the left edge, centred by integer division: a height of 20 gives
		    // (20 - 13) / 2 = 3.
		    g.DrawImage(image, 0, (this.Height - image.Height) / 2, image.Width, image.Height);
	    }

	    protected override void OnPaint(PaintEventArgs pe)
	    {
		    base.OnPaint (pe);
		    Graphics g = pe.Graphics;
		    Rectangle rect = this.ClientRectangle;
		    using(SolidBrush brush = new SolidBrush(this.BackColor))
			    g.FillRectangle(brush, rect);
		    DrawRadio(g);
		    DrawText(g, rect);
	    }

	    protected override void OnMouseLeave(EventArgs e)
	    {
		    base.OnMouseLeave (e);
		    this.Cursor = Cursors.Default;
		    // Refresh repaints at once, so it is called only when the state actually changes.
		    if(m_State != ButtonStates.NORMAL)
		    {
			    m_State = ButtonStates.NORMAL;
			    this.Refresh();
		    }
	    }

	    protected override void OnMouseEnter(EventArgs e)
	    {
		    base.OnMouseEnter(e);
		    this.Cursor = Cursors.Hand;
	    }

	    protected override void OnMouseHover(EventArgs e)
	    {
		    base.OnMouseHover(e);
		    if(m_State != ButtonStates.HOVER)
		    {
			    m_State = ButtonStates.HOVER;
			    this.Refresh();
		    }
	    }

	    protected override void OnMouseDown(MouseEventArgs e)
	    {
		    base.OnMouseDown (e);
		    if(m_State != ButtonStates.PRESSED)
		    {
			    m_State = ButtonStates.PRESSED;
			    this.Refresh();
		    }
	    }

	    protected override void OnMouseUp(MouseEventArgs e)
	    {
		    base.OnMouseUp (e);
		    // Released over the control, it shows the hover glyph again.
		    if(m_State != ButtonStates.HOVER)
		    {
			    m_State = ButtonStates.HOVER;
			    this.Refresh();
		    }
	    }

		/// <summary>
		/// The designer's name for AutoSize.
		/// </summary>
		public bool AutoResize
		{
			get
			{
				// Forwards to the base AutoSize, so both names read and write the same setting.
				return this.AutoSize;
			}
			set
			{
				this.AutoSize = value;
			}
		}

		private System.Windows.Forms.ImageList imageListRadio;
		private ButtonStates m_State;
		private int offsetX;
    }
}
