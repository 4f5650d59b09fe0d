/*
 * Draws a radio button entirely with its own paint code, using 13x13 images cut from one resource
 * strip, and picks the image from a tracked mouse state. The mouse overrides set that state and
 * repaint. OnPaint fills the background, draws the image at the left edge, then draws the text to
 * its right. The text offset comes from the image size set in InitializeComponent, so that call
 * must run before offsetX is computed.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace UniConsole.Template
{
    public class AlririoRadioButton : RadioButton
    {
        private enum ControlState
        {
            Normal,
            Hover,
            Pressed,
            Disabled
        }

        /// <summary>
        /// Strip frames by index: 0 to 2 are unchecked and 4 to 6 are checked, each in Normal,
        /// Hover, Pressed order.
        /// </summary>
        private System.Windows.Forms.ImageList imageListRadio;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Read by DrawRadio on every paint to choose the frame.
        /// </summary>
        private ControlState m_State = ControlState.Normal;
        private int offsetX = 0;

        public AlririoRadioButton()
            : base()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // UserPaint hands drawing of the control to OnPaint instead of the system.
            this.SetStyle(ControlStyles.UserPaint, true);
            this.UpdateStyles();

            // Image width 13 plus a 3-pixel gap gives 16, where the text starts.
            offsetX = imageListRadio.ImageSize.Width + 3;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The image list was created with this container, so disposing the container
                // disposes it too.
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AlririoRadioButton));
            this.imageListRadio = new System.Windows.Forms.ImageList(this.components);
            // 
            // imageListRadio
            // 
            this.imageListRadio.ImageSize = new System.Drawing.Size(13, 13);
            this.imageListRadio.Images.AddStrip(((System.Drawing.Image)(resources.GetObject("imageListRadio.Strip"))));
        }

        private void DrawText(Graphics g, Rectangle rect)
        {
            SizeF stringSize = new SizeF();

            StringFormat format = StringFormat.GenericDefault;
            // Wrap width for the text, so a 100-pixel-wide control leaves 84 pixels.
            int width = rect.Width - offsetX;
            stringSize = g.MeasureString(this.Text, this.Font, width, format);

            // Centers the text vertically: height 24 with measured height 15 gives 4.5, and the
            // draw call adds 1 more.
            float offsetY = (rect.Height - stringSize.Height) / 2;

            using (SolidBrush brush = new SolidBrush(this.ForeColor))
                g.DrawString(this.Text, this.Font, brush, offsetX + rect.Left, rect.Top + offsetY + 1, format);
        }

        private void DrawRadio(Graphics g)
        {
            Image radio = null;
            if (this.Checked)
            {
                switch (m_State)
                {
                    case ControlState.Normal:
                        radio = imageListRadio.Images[4];
                        break;
                    case ControlState.Hover:
                        radio = imageListRadio.Images[5];
                        break;
                    case ControlState.Pressed:
                        radio = imageListRadio.Images[6];
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (m_State)
                {
                    case ControlState.Normal:
                        radio = imageListRadio.Images[0];
                        break;
                    case ControlState.Hover:
                        radio = imageListRadio.Images[1];
                        break;
                    case ControlState.Pressed:
                        radio = imageListRadio.Images[2];
                        break;
                    default:
                        break;
                }
            }

            // Drawn at x 0 and centered with integer division: height 24 and image height 13 give
            // y 5.
            g.DrawImage(radio, 0, (this.Height - radio.Height) / 2, radio.Width, radio.Height);
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);

            Graphics g = pe.Graphics;
            Rectangle rect = this.ClientRectangle;

            // Clears the previous frame before the image and text are drawn over it.
            using (SolidBrush brush = new SolidBrush(this.BackColor))
                g.FillRectangle(brush, rect);

            DrawRadio(g);
            DrawText(g, rect);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Comparing first means Refresh, which repaints at once, runs only when the state
            // changes.
            if (m_State != ControlState.Normal)
            {
                m_State = ControlState.Normal;
                this.Refresh();
            }

        }

        protected override void OnMouseHover(EventArgs e)
        {
            // This event fires once the pointer has rested over the control, so the hover image
            // appears after a short delay rather than on entry.
            base.OnMouseHover(e);

            if (m_State != ControlState.Hover)
            {
                m_State = ControlState.Hover;
                this.Refresh();
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (m_State != ControlState.Pressed)
            {
                m_State = ControlState.Pressed;
                this.Refresh();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Released over the control, it shows the hover image again.
            if (m_State != ControlState.Hover)
            {
                m_State = ControlState.Hover;
                this.Refresh();
            }
        }
    }
}
