/*
 * Tests eProtectionCommonFunction against the real process and machine state. Each test gets its
 * own temp folder, created in the constructor and removed in Dispose. The tests start the awServ
 * program from ServiceFixture.Stubs, write values into Mono's registry, point the UUID reader at a
 * file through PRODUCT_UUID_PATH, and write log files into the temp folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using eProtection;
using Xunit;

namespace Security.Tests
{
    /// <summary>eProtectionCommonFunction: the administrator check, the managed-node check, the UUID and the log.</summary>
    public class CommonFunctionTests : IDisposable
    {
        private const string ELock = "SOFTWARE\\alririo\\Empowering Technology 2.5\\Framework\\Plugins\\eLock";
        /// <summary>
        /// xUnit creates a fresh class instance for each test, so every test gets its own folder,
        /// bracketed by the constructor and Dispose.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "esec-cf-" + Guid.NewGuid().ToString("N"));
        private readonly eProtectionCommonFunction cf = new eProtectionCommonFunction();

        public CommonFunctionTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void AdminCheck_CheckAdminPrivil_AgreesWithIsAdmin()
        {
            bool role = cf.CheckAdminPrivil();
            Assert.Equal(role, eProtectionCommonFunction.IsAdmin);
            // Only under root is the expected answer known; for other accounts the test checks
            // only that the two answers agree.
            if (System.Security.Principal.WindowsIdentity.GetCurrent().Name == "root") Assert.True(role);
        }

        [Fact]
        public void ManagedNode_AgentProcessAndRegistryValue()
        {
            // No awServ process may be running yet, so this assertion has to come before the
            // start.
            Assert.False(cf.bCheckCurNodeStateInit());
            Process agent = Process.Start(new ProcessStartInfo(Path.Combine(ServiceFixture.Stubs, "awServ")) { UseShellExecute = false });
            try
            {
                // Waits at most 100 × 50 ms = 5 s for a process of that name to appear before
                // asserting.
                for (int i = 0; i < 100 && Process.GetProcessesByName("awServ").Length == 0; i++) Thread.Sleep(50);
                Assert.True(cf.bCheckCurNodeStateInit());
            }
            finally
            {
                // Kill and wait so that no awServ outlives the test and breaks the first assertion
                // of a later run.
                agent.Kill();
                agent.WaitForExit();
            }

            // Mono reads $MONO_REGISTRY_PATH at its first registry use in this process.
            string reg = null;
            // A private registry folder is set only when none is given, and reg records it so that
            // finally deletes only a folder this test made.
            if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null)
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", reg = Path.Combine(Path.GetTempPath(), "esec-registry-" + Process.GetCurrentProcess().Id));
            try
            {
                Assert.False(cf.CheckCurrentNodeManaged());
                foreach (string value in new[] { "1", "0", "abc" })
                {
                    using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ELock)) key.SetValue("ISManagedByLANScope", value);
                    // Only the exact string "1" counts as managed; "0" and "abc" must both give
                    // false.
                    Assert.Equal(value == "1", cf.CheckCurrentNodeManaged());
                }
            }
            finally
            {
                // Passing false means no exception is thrown when the key is already gone.
                Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE\\alririo", false);
                if (reg != null && Directory.Exists(reg)) Directory.Delete(reg, true);
            }
        }

        [Fact]
        public void SystemUUID_FromStandInUuid_AndDefaultWithout()
        {
            string file = Path.Combine(dir, "product_uuid");
            File.WriteAllText(file, "4c4c4544-0042-3510-8052-b4c04f4e4d32\n");
            try
            {
                Environment.SetEnvironmentVariable("PRODUCT_UUID_PATH", file);
                // The expected text is upper-case with no newline, because the reader trims the
                // file's text and upper-cases it.
                byte[] b = Encoding.ASCII.GetBytes("4C4C4544-0042-3510-8052-B4C04F4E4D32");
                long expected = 0;
                // Takes the last 8 ASCII bytes weighted by powers of 8, with the last byte times
                // 8^0. For example, the final '2' (50) adds 50, and the '3' before it adds 51·8 =
                // 408.
                for (int i = 0; i < 8; i++) expected += b[b.Length - 1 - i] * (long)Math.Pow(8, i);
                Assert.Equal(expected, cf.GetSystemUUID());

                Environment.SetEnvironmentVariable("PRODUCT_UUID_PATH", Path.Combine(dir, "missing"));
                long fallback = 0;
                // With no readable file the expected value is 'F' (70) in all 8 places:
                // 70·(1+8+…+8^7) = 70·2396745 = 167772150.
                for (int i = 0; i < 8; i++) fallback += (byte)'F' * (long)Math.Pow(8, i);
                Assert.Equal(fallback, cf.GetSystemUUID());
            }
            finally
            {
                // Clears the variable so that other tests read the default path again.
                Environment.SetEnvironmentVariable("PRODUCT_UUID_PATH", null);
            }
        }

        [Fact]
        public void WriteLog_CreatesThenAppends_TimeFirst_MissingFolderThrowsNothing()
        {
            string log = Path.Combine(dir, "e.log");
            cf.WriteLog(log, "first");
            Assert.True(File.Exists(log));
            cf.WriteLog(log, "second");
            string[] lines = File.ReadAllLines(log);
            Assert.Equal(2, lines.Length);
            string[] texts = { "first", "second" };
            for (int i = 0; i < 2; i++)
            {
                Assert.EndsWith(" " + texts[i], lines[i]);
                // Each line is a time, a space, then the text; the time part must parse and lie
                // within a minute of now.
                DateTime t = DateTime.Parse(lines[i].Substring(0, lines[i].Length - texts[i].Length - 1));
                Assert.InRange((DateTime.Now - t).TotalMinutes, -1, 1);
            }

            string lost = Path.Combine(dir, "missing", "e.log");
            // Writing into a missing folder must neither throw nor create the file.
            cf.WriteLog(lost, "x");
            Assert.False(File.Exists(lost));
        }
    }
}
