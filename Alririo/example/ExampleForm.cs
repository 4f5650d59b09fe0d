/*
 * Shows one of each skinned control in a single form, stacked down the left edge. Main runs the
 * form on an STA thread. InitializeComponent creates, places and adds every control between
 * SuspendLayout and ResumeLayout. Strip builds the solid-colour bitmaps that hoverPictureBox1 and
 * alririoButton1 are given from code.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AlririoExample
{
	/// <summary>
	/// One of each control of Alririo.Style.Controls; the strips come from the library itself.
	/// </summary>
	public class ExampleForm : System.Windows.Forms.Form
	{
		private Alririo.Style.Controls.Button button1;
		private Alririo.Style.Controls.Button button2;
		private Alririo.Style.Controls.PushButton pushButton1;
		private Alririo.Style.Controls.PushButton2 pushButton21;
		private Alririo.Style.Controls.CheckBox checkBox1;
		private Alririo.Style.Controls.RadioButton radioButton1;
		private Alririo.Style.Controls.HoverPictureBox hoverPictureBox1;
		private UniConsole.Template.AlririoButton alririoButton1;
		private UniConsole.Template.AlririoTextBox alririoTextBox1;

		public ExampleForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// A strip of one filled frame per colour, each w x h.
		/// </summary>
		private static Bitmap Strip(int w, int h, params Color[] colors)
		{
			// Frames sit side by side, so four colours at 75×23 give a 300×23 bitmap, with frame i
			// starting at x = i·75.
			Bitmap bmp = new Bitmap(w * colors.Length, h);
			using (Graphics g = Graphics.FromImage(bmp))
				for (int i = 0; i < colors.Length; i++)
					g.FillRectangle(new SolidBrush(colors[i]), i * w, 0, w, h);
			return bmp;
		}

		private void InitializeComponent()
		{
			this.button1 = new Alririo.Style.Controls.Button();
			this.button2 = new Alririo.Style.Controls.Button();
			this.pushButton1 = new Alririo.Style.Controls.PushButton();
			this.pushButton21 = new Alririo.Style.Controls.PushButton2();
			this.checkBox1 = new Alririo.Style.Controls.CheckBox();
			this.radioButton1 = new Alririo.Style.Controls.RadioButton();
			this.hoverPictureBox1 = new Alririo.Style.Controls.HoverPictureBox();
			this.alririoButton1 = new UniConsole.Template.AlririoButton();
			this.alririoTextBox1 = new UniConsole.Template.AlririoTextBox();
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(12, 12);
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.Text = "Button";
			// 
			// button2
			// 
			this.button2.ComposeBmp = true;
			this.button2.Location = new System.Drawing.Point(12, 41);
			this.button2.Size = new System.Drawing.Size(150, 23);
			this.button2.Text = "Compose";
			// 
			// pushButton1
			// 
			this.pushButton1.Location = new System.Drawing.Point(12, 70);
			this.pushButton1.Size = new System.Drawing.Size(75, 23);
			this.pushButton1.Text = "Push";
			// 
			// pushButton21
			// 
			this.pushButton21.Location = new System.Drawing.Point(12, 99);
			this.pushButton21.Size = new System.Drawing.Size(75, 23);
			this.pushButton21.Text = "Push 2";
			// 
			// checkBox1
			// 
			this.checkBox1.Location = new System.Drawing.Point(12, 128);
			this.checkBox1.Size = new System.Drawing.Size(150, 21);
			this.checkBox1.Text = "CheckBox";
			// 
			// radioButton1
			// 
			this.radioButton1.Location = new System.Drawing.Point(12, 155);
			this.radioButton1.Size = new System.Drawing.Size(150, 21);
			this.radioButton1.Text = "RadioButton";
			// 
			// hoverPictureBox1
			// 
			this.hoverPictureBox1.NormalImage = Strip(32, 32, Color.SteelBlue);
			this.hoverPictureBox1.HoverImage = Strip(32, 32, Color.Orange);
			this.hoverPictureBox1.Image = this.hoverPictureBox1.NormalImage;
			this.hoverPictureBox1.Location = new System.Drawing.Point(12, 182);
			this.hoverPictureBox1.Size = new System.Drawing.Size(32, 32);
			// 
			// alririoButton1
			// 
			this.alririoButton1.EntireBmp = Strip(75, 23, Color.FromArgb(191, 221, 217), Color.FromArgb(160, 200, 190), Color.FromArgb(1, 144, 105), Color.Silver);
			this.alririoButton1.Location = new System.Drawing.Point(12, 220);
			this.alririoButton1.Size = new System.Drawing.Size(75, 23);
			this.alririoButton1.Text = "Alririo";
			// 
			// alririoTextBox1
			// 
			this.alririoTextBox1.Location = new System.Drawing.Point(12, 249);
			this.alririoTextBox1.Text = "AlririoTextBox";
			// 
			// ExampleForm
			// 
			this.ClientSize = new System.Drawing.Size(250, 281);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.pushButton1);
			this.Controls.Add(this.pushButton21);
			this.Controls.Add(this.checkBox1);
			this.Controls.Add(this.radioButton1);
			this.Controls.Add(this.hoverPictureBox1);
			this.Controls.Add(this.alririoButton1);
			this.Controls.Add(this.alririoTextBox1);
			this.Text = "Alririo controls";
			this.ResumeLayout(false);
		}

		[STAThread]
		static void Main()
		{
			Application.Run(new ExampleForm());
		}
	}
}
