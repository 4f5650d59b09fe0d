/*
 * Exercises the service through the fixture's client. The tests check that a level reads back
 * after it is set, that the exception list makes a round trip, and that the exceptions dialog adds
 * and removes entries and writes them back only on OK. Lists are compared as sorted path=value
 * strings, so the order the service returns them in does not matter.
 */
using System.Collections;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Security.Tests
{
    [Collection("service")]
    public class ServiceTests
    {
        private readonly ServiceFixture fx;

        public ServiceTests(ServiceFixture fx) { this.fx = fx; }

        /// <summary>
        /// Turns alternating path and value arguments into the two-string array items the client's
        /// list holds; an odd count throws on the last index.
        /// </summary>
        private static ArrayList List(params string[] pairs)
        {
            ArrayList list = new ArrayList();
            for (int i = 0; i < pairs.Length; i += 2) list.Add(new string[] { pairs[i], pairs[i + 1] });
            return list;
        }

        private string Listed()
        {
            ArrayList list = fx.Client.aryGetSetExceptionList;
            string[] s = new string[list.Count];
            // Each entry becomes path=value, and sorting before joining with ; gives a string that
            // does not depend on order.
            for (int i = 0; i < s.Length; i++) s[i] = string.Join("=", (string[])list[i]);
            System.Array.Sort(s);
            return string.Join(";", s);
        }

        [Fact]
        public void Level_SetThroughClient_ReadsBackFromService()
        {
            fx.SetLevel("AlwaysOn");
            Assert.Equal("AlwaysOn", fx.StoredLevel("AlwaysOn"));
            Assert.Equal("AlwaysOn", fx.Client.strNxBitSetting);
        }

        [Fact]
        public void ExceptionList_SetThroughClient_ReadsBackSame_AlsoWhenLayersKeyWasMissing()
        {
            string layers = Path.Combine(fx.Registry, "LocalMachine/software/microsoft/windows nt/currentversion/appcompatflags/layers");
            // The layers key must be absent before the first write, and ordering by name runs this
            // test before ExceptionsDialog_ in this class.
            Assert.False(Directory.Exists(layers));
            fx.Client.aryGetSetExceptionList = List("/apps/a.exe", "DisableNXShowUI", "/apps/b.exe", "WINXPSP2");
            Assert.Equal("/apps/a.exe=DisableNXShowUI;/apps/b.exe=WINXPSP2", Listed());
            // Writing a shorter list replaces the whole list instead of merging with it.
            fx.Client.aryGetSetExceptionList = List("/apps/c.exe", "DisableNXShowUI");
            Assert.Equal("/apps/c.exe=DisableNXShowUI", Listed());
        }

        [Fact]
        public void ExceptionsDialog_ListsDepEntries_AddRemoveOkWriteBack_CancelWritesNothing()
        {
            fx.Client.aryGetSetExceptionList = List("/apps/a.exe", "DisableNXShowUI", "/apps/b.exe", "WINXPSP2");
            using (Form dlg = new eSecurity.eSecuritySetting(fx.Client))
            {
                ListBox programs = ServiceFixture.Field<ListBox>(dlg, "listPrograms");
                // Only the DisableNXShowUI entry is listed; the WINXPSP2 entry is hidden, yet it
                // survives the OK below.
                Assert.Equal(new object[] { "/apps/a.exe" }, programs.Items.Cast<object>());
                ServiceFixture.Call(dlg, "AddProgram", "/apps/new.exe");
                // The duplicate add and the removal are both discarded by Cancel.
                ServiceFixture.Call(dlg, "AddProgram", "/apps/new.exe");
                programs.SelectedItem = "/apps/a.exe";
                ServiceFixture.Call(dlg, "buttonRemove_Click", null, null);
                ServiceFixture.Call(dlg, "buttonCancel_Click", null, null);
            }
            Assert.Equal("/apps/a.exe=DisableNXShowUI;/apps/b.exe=WINXPSP2", Listed());
            using (Form dlg = new eSecurity.eSecuritySetting(fx.Client))
            {
                ServiceFixture.Call(dlg, "AddProgram", "/apps/new.exe");
                ServiceFixture.Field<ListBox>(dlg, "listPrograms").SelectedItem = "/apps/a.exe";
                ServiceFixture.Call(dlg, "buttonRemove_Click", null, null);
                ServiceFixture.Call(dlg, "buttonOK_Click", null, null);
            }
            // After OK, a.exe is gone, new.exe appears once with DisableNXShowUI, and b.exe keeps
            // its WINXPSP2 value.
            Assert.Equal("/apps/b.exe=WINXPSP2;/apps/new.exe=DisableNXShowUI", Listed());
        }
    }
}
