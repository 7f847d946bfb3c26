using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace UpdatePatch.Tests
{
    public class StartTests
    {
        [Fact]
        public void PatchExeIsPickedUpAndItsPatchXmlRead()
        {
            string action = "<Action><Name>n</Name><Item>Client</Item><ActionType>Before</ActionType><Command>c</Command><Argument>a</Argument></Action>";
            PatchEntity patch = TestPatch.Open(TestPatch.PatchXml("2.0.1.5", action, "Client", "WebServer"));

            Assert.Equal(new[] { "Client", "WebServer" }, patch.PatchItems);
            Assert.Equal(PatchTypeEnum.SmallVersion, patch.PatchType);
            Assert.Equal(ActionTypeEnum.Before, patch.ActionList.Single().ActionType);
            // An action with no Delay element reads as -1.
            Assert.Equal(-1, patch.ActionList.Single().Delay);
            Assert.Equal("B", patch.ProductType);
            Assert.Equal("E10", patch.Product);
            // Opening the patch also leaves @System/license.xml under PatchDataPath.
            Assert.True(File.Exists(Path.Combine(Utilities.PatchDataPath, "@System/license.xml")));
        }

        [Fact]
        public void TrailerThatCannotFitGivesFalse()
        {
            string exe = Path.GetTempFileName();
            File.WriteAllBytes(exe, new byte[] { 1, 2, 3, 4, 16, 0, 0, 0 });

            // For a file whose trailer cannot fit, PickupPatchZip must return false rather than
            // throw.
            Assert.False(Utilities.PickupPatchZip(exe, Path.GetTempFileName()));
        }

        [Fact]
        public void LanguageTextsAreFoundForTheirCulture()
        {
            // "enu" finds the ENU text, so the language code matches regardless of case.
            Assert.Equal("advice", Utilities.GetLanguageString("///CHS/建议/ENU/advice", "enu"));

            // CurrentUICulture belongs to the thread. Restoring it in finally keeps later tests on
            // this thread unaffected.
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("zh-CN");
                Assert.Equal("选择更新项目", Utilities.GetMuitLanguage("SelectUpdateItem"));
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("zh-TW");
                Assert.Equal("選擇更新項目", Utilities.GetMuitLanguage("SelectUpdateItem"));
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }

        [Fact]
        public void SourceCodeCommandCopiesTheSourceTree()
        {
            string target = Path.Combine(TestPatch.NewFolder(), "sc");
            string exe = TestPatch.MakeExe(TestPatch.PatchXml("2.0.1.5", "", "Client"));
            // Runs the built patch exe under mono with /sc, which must copy the source tree into
            // the target folder.
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" /sc " + target);
            info.UseShellExecute = false;
            using (Process process = Process.Start(info))
            {
                // WaitForExit returns false after 60 seconds, so a hung process fails the test
                // instead of blocking it.
                Assert.True(process.WaitForExit(60000));
                Assert.Equal(0, process.ExitCode);
            }

            Assert.Equal("source", File.ReadAllText(Path.Combine(target, "sub/b.cs")));
        }
    }
}
