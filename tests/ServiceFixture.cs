/*
 * Starts the service under Mono with a private registry and a private bcdedit store, waits until
 * its client answers, and hands that client to every test class in the service collection.
 * Disposing kills the process and deletes the temporary folder. The assembly's tests run one at a
 * time, and within a class in ordinal order of method name, so the shared service, PATH and stored
 * level are changed by one test at a time.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCaseOrderer("Security.Tests.ByName", "Security.Tests")]

namespace Security.Tests
{
    /// <summary>
    /// Starts the real eProtectionServ as its own process, with stubs/ first on PATH, a private
    /// Mono registry and a private bcdedit store; every test that needs it shares this one.
    /// </summary>
    public class ServiceFixture : IDisposable
    {
        public static readonly string Root = FindRoot();
        public static readonly string Stubs = Path.Combine(Root, "stubs");
        /// <summary>
        /// A fresh temporary folder named by a GUID holds the store and the registry for each
        /// fixture.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "esec-" + Guid.NewGuid().ToString("N"));
        public readonly string Store, Registry;
        public readonly eProtection.Client.Client Client;
        private readonly Process serv;

        public ServiceFixture()
        {
            Store = Path.Combine(Dir, "bcdstore");
            Registry = Path.Combine(Dir, "registry");
            // The appcompatflags key exists from the start but its layers subkey does not, and
            // ServiceTests checks that absence.
            Directory.CreateDirectory(Path.Combine(Registry, "LocalMachine/software/microsoft/windows nt/currentversion/appcompatflags"));
            // The service is started after this change with UseShellExecute off, so it inherits
            // the PATH that has the stubs first, as do programs the panel starts.
            Environment.SetEnvironmentVariable("PATH", Stubs + ":" + Environment.GetEnvironmentVariable("PATH"));
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "eProtectionServ.exe") + "\"");
            info.UseShellExecute = false;
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = Registry;
            info.EnvironmentVariables["BCDEDIT_STORE"] = Store;
            serv = Process.Start(info);
            Client = new eProtection.Client.Client();
            // Polls every 100 ms until IsSuperUserLoggedOn returns true; exceptions are swallowed
            // for the first 101 tries, about 10 s, then rethrown, and a false answer keeps the
            // polling going.
            for (int i = 0; ; i++)
            {
                try { if (Client.IsSuperUserLoggedOn) break; }
                catch { if (i > 100) throw; }
                Thread.Sleep(100);
            }
        }

        /// <summary>The level in bcdedit's store, once it is awaited or after 5 s: the service does
        /// not wait for the bcdedit.exe it runs.</summary>
        public string StoredLevel(string awaited)
        {
            string level = "";
            // Up to 100 reads 50 ms apart, about 5 s; the last value read is returned, which is an
            // empty string if the store file never appeared, so a failing assertion shows what was
            // there.
            for (int i = 0; i < 100 && level != awaited; i++)
            {
                if (i > 0) Thread.Sleep(50);
                level = File.Exists(Store) ? File.ReadAllText(Store).Trim() : "";
            }
            return level;
        }

        public void SetLevel(string level)
        {
            // Setting the property sends the level to the service, and waiting on the store lets
            // the next step see it.
            Client.strNxBitSetting = level;
            StoredLevel(level);
        }

        public void Dispose()
        {
            // Kill runs only if the process is still alive, and WaitForExit makes sure it has
            // ended before Dir is deleted.
            if (!serv.HasExited) serv.Kill();
            serv.WaitForExit();
            Directory.Delete(Dir, true);
        }

        private static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Security.sln"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }

        public static object Call(object o, string method, params object[] args)
        {
            // Finds an instance method by name, public or not, and invokes it; a missing name ends
            // in a NullReferenceException and an overloaded name throws AmbiguousMatchException.
            return o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);
        }

        public static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }
    }

    [CollectionDefinition("service")]
    public class ServiceCollection : ICollectionFixture<ServiceFixture> { }

    /// <summary>Runs the tests of the collection in the order of their names.</summary>
    public class ByName : ITestCaseOrderer
    {
        public ByName(IMessageSink sink) { }

        public System.Collections.Generic.IEnumerable<T> OrderTestCases<T>(System.Collections.Generic.IEnumerable<T> testCases) where T : ITestCase
        {
            // Sorting ordinally by method name fixes the sequence within a class, so in
            // ServiceTests ExceptionList_ runs before ExceptionsDialog_ because 'L' sorts before
            // 's'.
            return testCases.OrderBy(t => t.TestMethod.Method.Name, StringComparer.Ordinal);
        }
    }
}
