/*
 * Drives the eSecurity panel through its private handlers while the shared service process runs.
 * The tests check the radios against the stored level, what closing runs and stores, the lockout
 * for a non-administrator, the captions and positions for each culture, the XD indicator, the
 * About and exceptions dialogs, minimising, and dragging by the header. Modal prompts are answered
 * by a WinForms timer that polls Application.OpenForms. The programs run on close are read back
 * from calls.log in the stubs folder. Most tests set the level through the fixture before building
 * a panel, so the radios reflect that level.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Security.Tests
{
    /// <summary>The panel as Main creates it, against the service of the fixture.</summary>
    [Collection("service")]
    public class PanelTests
    {
        /// <summary>
        /// This fixture is shared by every test in the service collection, and its client and
        /// stored level persist between tests, so each test sets the level it expects.
        /// </summary>
        private readonly ServiceFixture fx;
        /// <summary>
        /// Close deletes this log first, so the lines it reads belong to that one close.
        /// </summary>
        private static readonly string Calls = Path.Combine(ServiceFixture.Stubs, "calls.log");

        public PanelTests(ServiceFixture fx) { this.fx = fx; }

        /// <summary>
        /// Short alias for reading a panel's private controls by field name.
        /// </summary>
        private static T F<T>(object o, string name) { return ServiceFixture.Field<T>(o, name); }

        /// <summary>
        /// The level is stored through the service before the constructor runs, so the new panel
        /// reads that level; the caller disposes the panel.
        /// </summary>
        private eSecurity.eSecurity Panel(string level)
        {
            fx.SetLevel(level);
            return new eSecurity.eSecurity();
        }

        /// <summary>Runs action; the first modal form that match accepts is answered with answer.</summary>
        private static Form Answer(Func<Form, bool> match, DialogResult answer, Action action)
        {
            Form found = null;
            // A WinForms timer ticks on the UI thread, so it keeps firing inside the modal loop
            // that action starts, and polling every 100 ms finds the dialog once it is open.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                found = Application.OpenForms.Cast<Form>().FirstOrDefault(match);
                // Setting DialogResult on a modal form closes it and makes ShowDialog return that
                // value; the timer is stopped first so no later tick answers another form.
                if (found != null) { timer.Stop(); found.DialogResult = answer; }
            };
            timer.Start();
            action();
            // If no form matched while action ran, found is still null and that is returned.
            timer.Dispose();
            return found;
        }

        /// <summary>Closes with the prompt answered; the stand-ins it ran, in the order they ran.</summary>
        private static string[] Close(eSecurity.eSecurity panel, DialogResult answer, int expected)
        {
            File.Delete(Calls);
            // buttonClose_Click shows its prompt modally, so the answer has to be armed through
            // Answer before the handler is called.
            Answer(f => f.GetType().Name.Contains("MessageBox"), answer, () => ServiceFixture.Call(panel, "buttonClose_Click", null, EventArgs.Empty));
            string[] calls = new string[0];
            // Polls for at most 5 s, always at least 0.5 s so an unexpected call still shows up,
            // and past that only until expected lines are present; with expected 2 and a bootcfg
            // that takes 1 s, it stops after about 1.1 s.
            for (int i = 0; i < 50 && (i < 5 || calls.Length < expected); i++)
            {
                Thread.Sleep(100);
                if (File.Exists(Calls)) calls = File.ReadAllLines(Calls);
            }
            return calls;
        }

        [Fact]
        public void Open_ChecksTheRadioOfTheServicesLevel()
        {
            using (eSecurity.eSecurity panel = Panel("OptOut"))
            {
                // The level OptOut checks radioPartialApp and leaves radioMSOnly unchecked.
                Assert.True(F<RadioButton>(panel, "radioPartialApp").Checked);
                Assert.False(F<RadioButton>(panel, "radioMSOnly").Checked);
            }
            using (eSecurity.eSecurity panel = Panel("AlwaysOff"))
                Assert.True(F<RadioButton>(panel, "radioAlwaysOff").Checked);
        }

        [Fact]
        public void Close_ChangedLevel_SetsItAndRunsBootcfg_YesAlsoRestarts_NoDoesNot_CancelAndUnchangedRunNothing()
        {
            // With the level unchanged, answering Yes still runs nothing.
            using (eSecurity.eSecurity panel = Panel("OptIn"))
                Assert.Empty(Close(panel, DialogResult.Yes, 0));

            using (eSecurity.eSecurity panel = Panel("OptIn"))
            {
                F<RadioButton>(panel, "radioPartialApp").Checked = true;
                // With a bootcfg that takes a second, the restart still waits for it.
                string slow = Path.Combine(fx.Dir, "slow"), path = Environment.GetEnvironmentVariable("PATH");
                Directory.CreateDirectory(slow);
                // The wrapper sleeps 1 s and then execs the stub with the same arguments, so the
                // logged line is unchanged and the order in calls.log shows whether shutdown
                // waited for bootcfg.
                File.WriteAllText(Path.Combine(slow, "bootcfg"), "#!/bin/sh\nsleep 1\nexec \"" + Path.Combine(ServiceFixture.Stubs, "bootcfg") + "\" \"$@\"\n");
                Mono.Unix.Native.Syscall.chmod(Path.Combine(slow, "bootcfg"), Mono.Unix.Native.FilePermissions.S_IRWXU);
                // Only processes started from this test process see the new PATH, because the
                // service kept the environment it was started with; finally restores PATH for
                // later tests.
                Environment.SetEnvironmentVariable("PATH", slow + ":" + path);
                // The expected lines are compared exactly, including the trailing space after
                // bootcfg.
                try { Assert.Equal(new[] { "bootcfg ", "shutdown -r -t 0" }, Close(panel, DialogResult.Yes, 2)); }
                finally { Environment.SetEnvironmentVariable("PATH", path); }
                // Choosing radioPartialApp stores OptOut; StoredLevel polls because the store is
                // written asynchronously.
                Assert.Equal("OptOut", fx.StoredLevel("OptOut"));
            }
            using (eSecurity.eSecurity panel = Panel("OptOut"))
            {
                F<RadioButton>(panel, "radioAlwaysOff").Checked = true;
                // Answering No still stores the level and runs bootcfg, but does not restart.
                Assert.Equal(new[] { "bootcfg " }, Close(panel, DialogResult.No, 1));
                Assert.Equal("AlwaysOff", fx.StoredLevel("AlwaysOff"));
            }
            using (eSecurity.eSecurity panel = Panel("AlwaysOff"))
            {
                F<RadioButton>(panel, "radioMSOnly").Checked = true;
                // Cancel runs neither program.
                Assert.Empty(Close(panel, DialogResult.Cancel, 0));
            }
        }

        [Fact]
        public void NonAdministrator_SeesLevel_RadiosAndExceptionsDisabled_AndTheNote()
        {
            new Form().Dispose();
            fx.SetLevel("OptOut");
            eSecurity.eSecurity panel;
            // Only the constructor runs under the changed effective user id, and finally sets it
            // back to 0 so later tests and the fixture's cleanup keep their original rights.
            Mono.Unix.Native.Syscall.seteuid(65534);
            try { panel = new eSecurity.eSecurity(); }
            finally { Mono.Unix.Native.Syscall.seteuid(0); }
            using (panel)
            {
                // The level is still read and shown, but every radio and the exceptions button are
                // disabled.
                Assert.True(F<RadioButton>(panel, "radioPartialApp").Checked);
                foreach (string radio in new[] { "radioAlwaysOff", "radioMSOnly", "radioPartialApp", "radioAllApp" })
                    Assert.False(F<RadioButton>(panel, radio).Enabled);
                Assert.False(F<Control>(panel, "buttonEdit").Enabled);
                Assert.Equal("Only an administrator can change the protection level.", F<Control>(panel, "label3").Text);
            }
        }

        [Fact]
        public void Culture_FrenchCaptionsAndLayout_UnsupportedFallsBackToEnglish()
        {
            CultureInfo ui = Thread.CurrentThread.CurrentUICulture;
            try
            {
                // The UI culture of the thread decides which resources the constructor loads;
                // finally restores it so later tests see the original culture.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("fr-FR");
                using (eSecurity.eSecurity panel = new eSecurity.eSecurity())
                {
                    var fr = new System.Resources.ResourceManager(typeof(eSecurity.eSecurity));
                    Assert.Equal(fr.GetString("label1", new CultureInfo("fr")), F<Control>(panel, "label1").Text);
                    // Comparing with the invariant text shows that the caption really is French
                    // and not the fallback.
                    Assert.NotEqual(fr.GetString("label1", CultureInfo.InvariantCulture), F<Control>(panel, "label1").Text);
                    Assert.Equal(new Point(505, 29), F<Control>(panel, "panel2").Location);
                    Assert.Equal(new Point(565, 29), F<Control>(panel, "labelHelp").Location);
                    // The left edge of the exceptions button comes from the localised exceptionX
                    // resource, so it differs by culture.
                    Assert.Equal(Convert.ToInt32(fr.GetString("exceptionX", new CultureInfo("fr"))), F<Control>(panel, "buttonEdit").Left);
                }
                // An unsupported culture falls back to the English caption and the default
                // positions.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("ja-JP");
                using (eSecurity.eSecurity panel = new eSecurity.eSecurity())
                {
                    Assert.Equal("Please select the protection level (protection scope)", F<Control>(panel, "label1").Text);
                    Assert.Equal(new Point(515, 25), F<Control>(panel, "panel2").Location);
                }
            }
            finally { Thread.CurrentThread.CurrentUICulture = ui; }
        }

        [Fact]
        public void XDIndicator_FollowsXD_WhichAgreesWithTheProcessorsNxFlag()
        {
            // XD() is compared with the nx flag on the first flags line of /proc/cpuinfo; if there
            // is no such line, only the indicator is checked.
            int xd = eSecurity.CheckXDBit.XD();
            string flags = File.ReadAllLines("/proc/cpuinfo").FirstOrDefault(l => l.StartsWith("flags"));
            if (flags != null)
                Assert.Equal(flags.Split(' ', '\t').Contains("nx") ? 1 : 0, xd);
            using (eSecurity.eSecurity panel = Panel("OptIn"))
            {
                // The form is shown because Visible reports false for controls whose form is not
                // visible.
                panel.Show();
                // pictureBox2 shows when XD reports 1 and pictureBox1 otherwise, so exactly one of
                // them is visible.
                Assert.Equal(xd == 1, F<Control>(panel, "pictureBox2").Visible);
                Assert.Equal(xd != 1, F<Control>(panel, "pictureBox1").Visible);
            }
        }

        [Fact]
        public void AboutAndExceptions_OpenTheirDialogs_ExceptionsWithThisFormsClient()
        {
            using (eSecurity.eSecurity panel = Panel("OptOut"))
            {
                panel.Show();
                // Both the About label and panel2 open the About dialog.
                Form about = Answer(f => f is eProtection.Vendor.AboutDlg, DialogResult.OK, () => ServiceFixture.Call(panel, "labelAbout_Click", null, EventArgs.Empty));
                Assert.NotNull(about);
                Assert.NotNull(Answer(f => f is eProtection.Vendor.AboutDlg, DialogResult.OK, () => ServiceFixture.Call(panel, "panel2_Click", null, EventArgs.Empty)));
                Form dlg = Answer(f => f is eSecurity.eSecuritySetting, DialogResult.Cancel, () => ServiceFixture.Call(panel, "buttonEdit_Click", null, EventArgs.Empty));
                // The exceptions dialog must use the panel's own client instance, which is checked
                // by reference.
                Assert.Same(F<object>(panel, "client"), F<object>(dlg, "client"));
            }
        }

        /// <summary>
        /// These Xlib entry points are used only by MarkActive.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(IntPtr name);
        [System.Runtime.InteropServices.DllImport("libX11.so.6")] static extern IntPtr XDefaultRootWindow(IntPtr display);
        [System.Runtime.InteropServices.DllImport("libX11.so.6")] static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);
        [System.Runtime.InteropServices.DllImport("libX11.so.6")] static extern int XChangeProperty(IntPtr display, IntPtr window, IntPtr property, IntPtr type, int format, int mode, ref IntPtr data, int count);
        [System.Runtime.InteropServices.DllImport("libX11.so.6")] static extern int XSync(IntPtr display, bool discard);

        /// <summary>Does what a window manager does on activation, which Xvfb has none of.</summary>
        private static void MarkActive(IntPtr window)
        {
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            // Writes the window id as one 32-bit WINDOW item into _NET_ACTIVE_WINDOW on the root
            // window, with mode 0 replacing any earlier value; at format 32 Xlib reads the item as
            // a long, which matches the IntPtr.
            XChangeProperty(display, XDefaultRootWindow(display), XInternAtom(display, "_NET_ACTIVE_WINDOW", false), XInternAtom(display, "WINDOW", false), 32, 0, ref window, 1);
            // XSync flushes the request and waits until the server has handled it, so the property
            // is set before the drag starts.
            XSync(display, false);
        }

        [Fact]
        public void MinimiseAndHeaderDrag_MinimiseAndMoveTheForm()
        {
            using (eSecurity.eSecurity panel = Panel("OptIn"))
            {
                // buttonMin_Click minimises the form even before it has been shown.
                ServiceFixture.Call(panel, "buttonMin_Click", null, EventArgs.Empty);
                Assert.Equal(FormWindowState.Minimized, panel.WindowState);
                panel.WindowState = FormWindowState.Normal;
                panel.Show();
                Application.DoEvents();
                // The form is marked active only after Show and DoEvents have given it a native
                // window handle.
                MarkActive(panel.Handle);
                Point start = panel.Location;
                foreach (string part in new[] { "panel1", "label_HeaderBorder" })
                {
                    // Each part gets a press at x 100, two moves to x 106 and a release. The
                    // assertion expects 6 pixels per part, the offset from 100 to 106, applied
                    // once although the move is sent twice; with y fixed at 5 the vertical
                    // position does not change.
                    ServiceFixture.Call(panel, part + "_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, 100, 5, 0));
                    ServiceFixture.Call(panel, part + "_MouseMove", null, new MouseEventArgs(MouseButtons.Left, 0, 106, 5, 0));
                    ServiceFixture.Call(panel, part + "_MouseMove", null, new MouseEventArgs(MouseButtons.Left, 0, 106, 5, 0));
                    ServiceFixture.Call(panel, part + "_MouseUp", null, new MouseEventArgs(MouseButtons.Left, 1, 106, 5, 0));
                }
                Assert.Equal(new Point(start.X + 12, start.Y), panel.Location);
            }
        }
    }
}
