/*
 * Checks, for each listed culture, that the panel's langID resource, passed through its private
 * LanguageConvert, names a help file Help\eProtection_<culture>.chm, and that this file exists in
 * the test output folder and starts with the ASCII signature ITSF.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.Serialization;
using Xunit;

namespace Security.Tests
{
    public class HelpTests
    {
        // For every shipped culture, the .chm the panel would open (Help\eProtection_<lang>.chm
        // relative to its output folder, which is also this test's output folder) is a CHM file.
        [Fact]
        public void HelpFileOfEachLanguageIsACompiledChm()
        {
            // GetUninitializedObject creates the panel without running its constructor, so
            // LanguageConvert can be called by reflection without building the form.
            object form = FormatterServices.GetUninitializedObject(typeof(eSecurity.eSecurity));
            MethodInfo convert = typeof(eSecurity.eSecurity).GetMethod("LanguageConvert", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (string lang in "en-US de es fr it nl pt sv zh-TW zh-CHS".Split(' '))
            {
                string langID = new ResourceManager(typeof(eSecurity.eSecurity)).GetString("langID", new CultureInfo(lang));
                string helpFilePath = "Help\\eProtection_" + (string)convert.Invoke(form, new object[] { langID }) + ".chm";
                Assert.Equal("Help\\eProtection_" + lang + ".chm", helpFilePath);

                // The backslashes become slashes so the relative path resolves on a Unix file
                // system.
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, helpFilePath.Replace('\\', '/'));
                Assert.True(File.Exists(path), path);
                byte[] head = new byte[4];
                using (FileStream s = File.OpenRead(path)) s.Read(head, 0, 4);
                Assert.Equal("ITSF", System.Text.Encoding.ASCII.GetString(head));
            }
        }
    }
}
