/*
 * Checks the skinned controls by calling their protected event handlers through reflection and
 * reading back drawn pixels. On invokes a handler with empty or left-button mouse arguments, Draw
 * renders the control into a bitmap, and At combines the two to return hex colours at chosen x
 * positions on the middle row. Glyph and the private-field reads compare the drawn output with the
 * controls' own image lists and border colour, and Strip builds solid test bitmaps. State carries
 * over from one handler call to the next, so the order of calls in each test matters.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Alririo.Style.Controls;
using UniConsole.Template;
using Xunit;

namespace Security.Tests
{
    // The skinned controls, drawn into bitmaps after the events they handle.
    public class ControlTests
    {
        /// <summary>
        /// This also finds private fields declared on the tested type itself, such as
        /// _checkBoxImage and borderColor.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic;

        // Calls c's protected handler name (OnMouseHover, ...), if not null.
        static void On(Control c, string name)
        {
            if (name == null) return;
            // The method is looked up on Control but invoked on c, so c's override runs through
            // virtual dispatch.
            MethodInfo m = typeof(Control).GetMethod(name, Any);
            // Handlers that take plain EventArgs get EventArgs.Empty; every other handler used
            // here takes MouseEventArgs and gets a left click at 5,5.
            m.Invoke(c, new object[] { m.GetParameters()[0].ParameterType == typeof(EventArgs) ? EventArgs.Empty : new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
        }

        static Bitmap Draw(Control c)
        {
            Bitmap b = new Bitmap(c.Width, c.Height);
            // The control need not be shown; the state left by earlier On calls is what gets
            // drawn.
            c.DrawToBitmap(b, c.ClientRectangle);
            return b;
        }

        // The colours (rrggbb) c draws at x..., mid-height, after handler.
        static string At(Control c, string handler, params int[] x)
        {
            On(c, handler);
            using (Bitmap b = Draw(c))
                return string.Join(" ", Array.ConvertAll(x, i => (b.GetPixel(i, c.Height / 2).ToArgb() & 0xffffff).ToString("x6")));
        }

        // The 13x13 pixels of b at 0,y.
        static string Glyph(Image b, int y)
        {
            string s = "";
            // Reads 13×13 = 169 pixels row by row, with i % 13 as x and i / 13 added to y. Full
            // ARGB values are kept, so differences in alpha count too.
            for (int i = 0; i < 169; i++) s += ((Bitmap)b).GetPixel(i % 13, y + i / 13).ToArgb() + ",";
            return s;
        }

        static Bitmap Strip(int w, params Color[] colors)
        {
            // Frames are w wide and 23 high, side by side; for example, Strip(40, six colours) is
            // 240×23, with frame 2 at x 80..119.
            Bitmap b = new Bitmap(w * colors.Length, 23);
            using (Graphics g = Graphics.FromImage(b))
                for (int i = 0; i < colors.Length; i++) g.FillRectangle(new SolidBrush(colors[i]), i * w, 0, w, 23);
            return b;
        }

        [Theory]
        [InlineData(typeof(Alririo.Style.Controls.Button), "c0d8cc a0c8b4 70a088 b4b4b4", "408070 205040", "407080 204050")]
        [InlineData(typeof(PushButton), "d8d0c0 c8b4a0 a08870 b8b8b8", "806040 504020", "806050 504030")]
        public void ButtonAndPushButton_DrawStateFrame_ComposeCapsAndMiddle_AutoSize(Type type, string frames, string lefts, string rights)
        {
            // frames holds the middle colour for normal, hover, pressed and disabled; lefts and
            // rights hold the cap colours for normal and pressed.
            string[] f = frames.Split(' '), l = lefts.Split(' '), r = rights.Split(' ');
            using (Control c = (Control)Activator.CreateInstance(type))
            {
                // DeclaredOnly picks the property declared by the tested type itself, not the one
                // it inherits, for example Control.AutoSize.
                Func<string, PropertyInfo> p = n => type.GetProperty(n, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
                c.Size = new Size(75, 23);
                int changed = 0;
                // Counting shows that EnabledChanged is still raised once for each of the two
                // changes below.
                c.EnabledChanged += (s, e) => changed++;
                Assert.Equal(f[0], At(c, null, 37));
                Assert.Equal(f[1], At(c, "OnMouseHover", 37));
                Assert.Equal(f[2], At(c, "OnMouseDown", 37));
                // Mouse up goes back to the hover frame, not to normal.
                Assert.Equal(f[1], At(c, "OnMouseUp", 37));
                Assert.Equal(f[0], At(c, "OnMouseLeave", 37));
                c.Enabled = false;
                Assert.Equal(f[3], At(c, null, 37));
                c.Enabled = true;
                Assert.Equal(2, changed);

                // Compose: caps, the middle stretched between.
                p("ComposeBmp").SetValue(c, true);
                c.Size = new Size(100, 23);
                // At width 100, x 2 and 97 fall in the caps, and x 15, 50 and 85 check that the
                // middle is stretched across the whole gap.
                Assert.Equal(string.Join(" ", l[0], f[0], f[0], f[0], r[0]), At(c, null, 2, 15, 50, 85, 97));
                Assert.Equal(string.Join(" ", l[1], f[2], r[1]), At(c, "OnMouseDown", 2, 50, 97));

                p("ComposeBmp").SetValue(c, false);
                // With AutoSize on, a set of 200×50 is undone back to 75×23, and clearing
                // EntireBmp with null must not change the size either.
                p("AutoSize").SetValue(c, true);
                c.Size = new Size(200, 50);
                Assert.Equal(new Size(75, 23), c.Size);
                p("EntireBmp").SetValue(c, null);
                Assert.Equal(new Size(75, 23), c.Size);
            }
        }

        [Fact]
        public void PushButton2_DrawsTheBitmapOfItsState_BackColorWhereUnset()
        {
            using (var p = new PushButton2())
            {
                p.Size = new Size(300, 23);
                p.BackColor = Color.Navy;
                p.HoverBmp = Strip(300, Color.Red);
                p.DisableBmp = Strip(300, Color.Gray);
                // With no normal bitmap set, the test expects the default strip drawn unscaled at
                // 300 wide. x 37, 112 and 262 then fall in 75-wide frames 0, 1 and 3, which are
                // PushButton's normal, hover and disabled colours.
                Assert.Equal("d8d0c0 c8b4a0 b8b8b8", At(p, null, 37, 112, 262));
                Assert.Equal("ff0000", At(p, "OnMouseHover", 150));
                // No pressed bitmap was set, so pressing shows the Navy BackColor (000080).
                Assert.Equal("000080", At(p, "OnMouseDown", 150));
                Assert.Equal("ff0000", At(p, "OnMouseUp", 150));
                p.Enabled = false;
                Assert.Equal("808080", At(p, null, 150));
            }
        }

        [Theory]
        [InlineData(typeof(Alririo.Style.Controls.CheckBox), "_checkBoxImage")]
        [InlineData(typeof(Alririo.Style.Controls.RadioButton), "imageListRadio")]
        [InlineData(typeof(AlririoRadioButton), "imageListRadio")]
        public void CheckBoxAndRadioButtons_DrawTheGlyphOfTheirState(Type type, string list)
        {
            using (Control c = (Control)Activator.CreateInstance(type))
            {
                c.Size = new Size(100, 21);
                // The image list is read from a private field, so the drawn glyph is compared with
                // the control's own frames rather than fixed colours.
                ImageList il = (ImageList)type.GetField(list, Any).GetValue(c);
                // Frames 0-2 unchecked normal, hover, pressed, 4-6 checked; the glyph is at 0,4.
                Func<string, int, bool> shows = (m, i) => { On(c, m); return Glyph(Draw(c), 4) == Glyph(il.Images[i], 0); };
                Assert.True(shows(null, 0));
                Assert.True(shows("OnMouseHover", 1));
                Assert.True(shows("OnMouseDown", 2));
                Assert.True(shows("OnMouseUp", 1));
                // After mouse up the state is hover, so once Checked is set a plain redraw must
                // show checked hover, frame 5.
                type.GetProperty("Checked").SetValue(c, true);
                Assert.True(shows(null, 5));
                Assert.True(shows("OnMouseDown", 6));
                Assert.True(shows("OnMouseLeave", 4));
                // Guards against unchecked and checked frames being identical, which would let the
                // checks above pass without proving anything.
                Assert.NotEqual(Glyph(il.Images[0], 0), Glyph(il.Images[4], 0));
            }
        }

        [Fact]
        public void HoverPictureBox_ShowsHoverImageOnMove_NormalImageOnLeave()
        {
            using (var h = new HoverPictureBox())
            {
                h.NormalImage = new Bitmap(4, 4);
                h.HoverImage = new Bitmap(4, 4);
                // A mouse move, not a hover, switches to HoverImage; Assert.Same checks that the
                // very same instance is assigned.
                On(h, "OnMouseMove");
                Assert.Same(h.HoverImage, h.Image);
                On(h, "OnMouseLeave");
                Assert.Same(h.NormalImage, h.Image);
            }
        }

        [Fact]
        public void AlririoButton_CutsItsStripIntoStateNumberFrames()
        {
            using (var a = new AlririoButton())
            {
                // With StateNumber 6 the 240-wide strip is cut into six 40-wide frames. The test
                // uses frame 0 (red, normal), 1 (lime, hover), 2 (blue, pressed) and 3 (yellow,
                // disabled).
                a.StateNumber = 6;
                a.EntireBmp = Strip(40, Color.Red, Color.Lime, Color.Blue, Color.Yellow, Color.Black, Color.White);
                a.Size = new Size(40, 23);
                Assert.Equal("ff0000", At(a, null, 20));
                Assert.Equal("00ff00", At(a, "OnMouseHover", 20));
                // Held down, a hover keeps the pressed frame.
                On(a, "OnMouseDown");
                Assert.Equal("0000ff", At(a, "OnMouseHover", 20));
                Assert.Equal("00ff00", At(a, "OnMouseUp", 20));
                int changed = 0;
                a.EnabledChanged += (s, e) => changed++;
                a.Enabled = false;
                Assert.Equal("ffff00", At(a, null, 20));
                // Exactly one EnabledChanged is raised for one change.
                Assert.Equal(1, changed);
            }
        }

        /// <summary>
        /// These are the border colours the test expects AlririoTextBox to use when idle, focused
        /// or entered, and hovered.
        /// </summary>
        static readonly Color Normal = Color.FromArgb(1, 144, 105), Focus = Color.FromArgb(0, 80, 70), Hover = Color.FromArgb(191, 221, 217);

        [Fact]
        public void AlririoTextBox_BorderFollowsHoverFocusLeave_PaintedOnItsWindow()
        {
            Exception thrown = null;
            // Keeps the first exception raised on the UI thread during events or painting, so that
            // it can fail the test at the end.
            ThreadExceptionEventHandler h = (s, e) => thrown = thrown ?? e.Exception;
            Application.ThreadException += h;
            try
            {
                using (Form f = new Form())
                {
                    AlririoTextBox t = new AlririoTextBox();
                    // Reads the private borderColor after calling handler m; this first half
                    // checks the field, not the screen.
                    Func<string, Color> after = m => { On(t, m); return (Color)typeof(AlririoTextBox).GetField("borderColor", Any).GetValue(t); };
                    f.Controls.Add(t);
                    Assert.Equal(Normal, after(null));
                    Assert.Equal(Focus, after("OnMouseEnter"));
                    Assert.Equal(Hover, after("OnMouseHover"));
                    Assert.Equal(Normal, after("OnMouseLeave"));
                    // Focus gives the same colour as mouse enter, and losing focus goes back to
                    // Normal.
                    Assert.Equal(Focus, after("OnGotFocus"));
                    Assert.Equal(Normal, after("OnLostFocus"));

                    // Shown and focused: the focus colour is drawn on its window's edges.
                    f.Show();
                    t.Focus();
                    // Pumps messages for about 200 ms so that the form is painted and focus has
                    // arrived before the check.
                    for (int i = 0; i < 20; i++) { Application.DoEvents(); Thread.Sleep(10); }
                    // While focused, leaving must keep Focus, unlike the unfocused leave above,
                    // which gave Normal.
                    Assert.Equal(Focus, after("OnMouseLeave"));
                    using (Bitmap b = new Bitmap(t.Width, t.Height))
                    using (Graphics g = Graphics.FromImage(b))
                    {
                        // CopyFromScreen reads what is really on the screen. The pixels at 0,10
                        // (left edge) and 50,0 (top edge) must show the focus border.
                        g.CopyFromScreen(t.PointToScreen(Point.Empty), Point.Empty, t.Size);
                        Assert.Equal(Focus, b.GetPixel(0, 10));
                        Assert.Equal(Focus, b.GetPixel(50, 0));
                    }
                }
            }
            finally { Application.ThreadException -= h; }
            // Checked after the form is disposed, so an exception raised while painting still
            // fails the test.
            Assert.Null(thrown);
        }
    }
}
