/*
 * Tests the version check step of the update form and its static CheckVersion rule. The first test
 * drives the step through TestPatch helpers against a running LicenseCenter, then reads the Next
 * button state and the ErrorProvider text. The second calls CheckVersion directly through Refusal,
 * which turns its bool result and out message into either null or the refusal text. The third
 * fails a check with an empty address so that the repair button appears, clicks it through Repair,
 * and inspects the container files under the target folder. Most expected messages come from
 * Language lookups, so these assertions follow the resource text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace UpdatePatch.Tests
{
    public class VersionCheckTests
    {
        [Fact]
        public void CheckPassesOnlyWhenAddressFolderAndVersionFit()
        {
            PatchEntity patch = TestPatch.Open(TestPatch.PatchXml("2.0.1.5", "", "Client"));
            using (LicenseCenter center = new LicenseCenter())
            using (UpdateForm form = new UpdateForm(patch, Utilities.UpdateInfo))
            {
                VersionCheckControl check = TestPatch.ShowCheckStep(form);
                Button next = TestPatch.Field<Button>(form, "nextButton");
                ErrorProvider errors = TestPatch.Field<ErrorProvider>(check, "errorProvider");
                PictureBox result = TestPatch.Field<Dictionary<string, CheckSet>>(check, "_dictSets")["Client"].CheckPicture;

                TestPatch.RunCheck(check, center.Address, TestPatch.Target("2.0.1.4"));
                Assert.True(next.Enabled);

                TestPatch.RunCheck(check, center.Address, TestPatch.Target("2.0.1.5"));
                Assert.False(next.Enabled);
                Assert.Equal(Language.GetString("VersionCheckControl_Small_1"), errors.GetError(result));

                // A folder that does not exist fails with Language.Error1 on the same picture.
                TestPatch.RunCheck(check, center.Address, "/nonexistent");
                Assert.Equal(Language.Error1, errors.GetError(result));

                // An empty address fails before the version matters, so the error is set on the
                // address text box rather than on the picture.
                TestPatch.RunCheck(check, "", TestPatch.Target("2.0.1.4"));
                Assert.False(next.Enabled);
                Assert.Equal("授权中心不能为空", errors.GetError(TestPatch.Field<TextBox>(check, "licenseUriTextBox")));
            }
        }

        [Fact]
        public void CheckVersionRefusesWhatEachPatchTypeDoesNotAllow()
        {
            // Each group builds one installed VersionEntity and varies only the patch's base
            // version and patch version.
            VersionEntity small = Version("2.0.1.4", null, null, null);
            Assert.Null(Refusal(small, PatchTypeEnum.SmallVersion, false, "2.0.1.4", "2.0.1.5"));
            Assert.Null(Refusal(small, PatchTypeEnum.SmallVersion, true, "2.0.1.4", "2.0.1.6"));
            Assert.Equal(Text("VersionCheckControl_Small_1"), Refusal(small, PatchTypeEnum.SmallVersion, false, "2.0.1.4", "2.0.1.4"));
            Assert.StartsWith("非月累计小版不可跨版本更新", Refusal(small, PatchTypeEnum.SmallVersion, false, "2.0.1.4", "2.0.1.6"));
            // A jump across the third component, from 2.0.1 to 2.0.2, gives Small_3 formatted with
            // the installed version and then the patch version.
            Assert.Equal(Text("VersionCheckControl_Small_3", "2.0.1.4", "2.0.2.5"), Refusal(small, PatchTypeEnum.SmallVersion, false, "2.0.1.4", "2.0.2.5"));

            VersionEntity daily = Version("2.0.1.4", "20260101", null, null);
            Assert.Null(Refusal(daily, PatchTypeEnum.DailyVersion, false, "2.0.1.4", "20260102"));
            // A daily patch is compared with the DailyVersion string, so an equal value is refused
            // with Patch_1.
            Assert.Equal(Text("VersionCheckControl_Patch_1"), Refusal(daily, PatchTypeEnum.DailyVersion, false, "2.0.1.4", "20260101"));
            Assert.Equal(Text("VersionCheckControl_Patch_3", "2.0.1.4", "2.0.1.3"), Refusal(daily, PatchTypeEnum.DailyVersion, false, "2.0.1.3", "20260102"));

            VersionEntity typekey = Version("2.0.1.4", null, "2.0.1.5.1", null);
            Assert.Null(Refusal(typekey, PatchTypeEnum.TypekeyVersion, false, "2.0.1.4", "2.0.1.5.2"));
            // The installed typekey version is 2.0.1.5.1. A lower patch such as 2.0.1.5.0 gives
            // Typekey_2, formatted with the installed version and then the patch.
            Assert.Equal(Text("VersionCheckControl_Typekey_2", "2.0.1.5.1", "2.0.1.5.0"), Refusal(typekey, PatchTypeEnum.TypekeyVersion, false, "2.0.1.4", "2.0.1.5.0"));
            Assert.Equal(Text("VersionCheckControl_Typekey_6", "2.0.1.4", "2.0.1.4"), Refusal(typekey, PatchTypeEnum.TypekeyVersion, false, "2.0.1.4", "2.0.1.4.9"));
            // A base that differs from the installed version gives Typekey_3, formatted with the
            // installed version and then the base.
            Assert.Equal(Text("VersionCheckControl_Typekey_3", "2.0.1.4", "2.0.1.5"), Refusal(typekey, PatchTypeEnum.TypekeyVersion, false, "2.0.1.5", "2.0.1.5.2"));

            VersionEntity platform = Version("2.0.1.4", null, null, "1.0.0.0.1");
            Assert.Null(Refusal(platform, PatchTypeEnum.Platform, false, "2.0.1.4", "1.0.0.0.2"));
            Assert.Equal(Text("VersionCheckControl_Platform_2", "1.0.0.0.1", "1.0.0.0.1"), Refusal(platform, PatchTypeEnum.Platform, false, "2.0.1.4", "1.0.0.0.1"));
            // Platform_1 takes the base version first and the installed version second, which is
            // the reverse of the order Patch_3 uses.
            Assert.Equal(Text("VersionCheckControl_Platform_1", "2.0.1.3", "2.0.1.4"), Refusal(platform, PatchTypeEnum.Platform, false, "2.0.1.3", "1.0.0.0.2"));
        }

        [Fact]
        public void FailedCheckOffersTheRepairThatMovesTheYEntries()
        {
            string target = TestPatch.Target("2.0.1.4");
            string folder = Path.Combine(target, "bin/Customization/BusinessObjects/ProgramInfoContainerElement");
            string main = TestPatch.Write(folder, "ProgramInfoContainer.dcxml", Container);
            // The zh-CHT copy marks its entries with an Oid attribute, while the main file marks
            // them with a TypeKey element. Both files hold Y01 and A01.
            string cht = TestPatch.Write(folder, "zh-CHT/ProgramInfoContainer.CHT.dcxml", "<ProgramInfoContainer><ProgramInfos><ProgramInfo Oid=\"Y01\"><Name>y</Name></ProgramInfo><ProgramInfo Oid=\"A01\" /></ProgramInfos></ProgramInfoContainer>");

            // Repair moves the Y01 entries into Y.-prefixed files next to each source file and
            // leaves A01 in place, then reports a single success message.
            Assert.Equal(new[] { "修复成功!" }, Repair(target));
            Assert.DoesNotContain("Y01", File.ReadAllText(main));
            Assert.Contains("A01", File.ReadAllText(main));
            Assert.Contains("<TypeKey>Y01</TypeKey>", File.ReadAllText(Path.Combine(folder, "Y.ProgramInfoContainer.dcxml")));
            Assert.DoesNotContain("Y01", File.ReadAllText(cht));
            Assert.Contains("Oid=\"Y01\"", File.ReadAllText(Path.Combine(folder, "zh-CHT/Y.ProgramInfoContainer.CHT.dcxml")));

            // The Y file cannot be written: the entries stay where they were.
            target = TestPatch.Target("2.0.1.4");
            main = TestPatch.Write(Path.Combine(target, "bin/Customization/BusinessObjects/ProgramInfoContainerElement"), "ProgramInfoContainer.dcxml", Container);
            // A directory at the Y file's path makes that write fail, so the repair reports
            // failure and Y01 stays in the main file.
            Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(main), "Y.ProgramInfoContainer.dcxml"));

            Assert.StartsWith("修复失败", Repair(target).Single());
            Assert.Contains("Y01", File.ReadAllText(main));
        }

        private const string Container = "<ProgramInfoContainer><ProgramInfos><ProgramInfo><TypeKey>Y01</TypeKey></ProgramInfo><ProgramInfo><TypeKey>A01</TypeKey></ProgramInfo></ProgramInfos></ProgramInfoContainer>";

        /// <summary>
        /// Fails the check of the target (no address), then clicks the repair button it offers.
        /// </summary>
        private static List<string> Repair(string target)
        {
            PatchEntity patch = TestPatch.Open(TestPatch.PatchXml("2.0.1.5", "", "Client"));
            List<string> messages = new List<string>();
            using (UpdateForm form = new UpdateForm(patch, Utilities.UpdateInfo))
            using (TestPatch.AnswerMessageBoxes(messages))
            {
                VersionCheckControl check = TestPatch.ShowCheckStep(form);
                Button repair = TestPatch.Field<Button>(check, "programInfoContainerButton");
                Assert.False(repair.Visible);

                TestPatch.RunCheck(check, "", target);
                Assert.True(repair.Visible && repair.Enabled);
                repair.PerformClick();
            }
            return messages;
        }

        private static VersionEntity Version(string version, string daily, string typekey, string platform)
        {
            VersionEntity entity = new VersionEntity();
            entity.Version = new Version(version);
            entity.DailyVersion = daily;
            // The typekey version carries the key "T1", which Refusal passes as the last argument.
            // The platform version is built with a null key.
            entity.TypeKeyVersion = typekey == null ? null : new TypekeyVersion("T1", typekey);
            entity.PlatformVersion = platform == null ? null : new TypekeyVersion(null, platform);
            return entity;
        }

        private static string Refusal(VersionEntity ver, PatchTypeEnum type, bool isAccumulated, string baseVersion, string patchVersion)
        {
            string msg;
            // Returns null when CheckVersion passes, and otherwise the message it set through msg.
            return VersionCheckControl.CheckVersion(ver, "client", type, out msg, isAccumulated, baseVersion, patchVersion, "T1") ? null : msg;
        }

        private static string Text(string key, params object[] args)
        {
            // Formats the resource text the same way the expected message is built, with arguments
            // in the order given.
            return string.Format(Language.GetString(key), args);
        }
    }
}
