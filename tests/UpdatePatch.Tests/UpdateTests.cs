using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace UpdatePatch.Tests
{
    public class UpdateTests
    {
        [Fact]
        public void UpdateCopiesTheFilesRunsTheActionsAndRecordsTheVersion()
        {
            // Before runs ahead of the copy: bin does not exist yet, so before.txt appears. After
            // runs once bin/a.txt is in place, so after.txt holds the patched text.
            string actions = TestPatch.ShAction("Before", "test -e [installdir]/bin || touch [installdir]/before.txt")
                + TestPatch.ShAction("After", "cp [installdir]/bin/a.txt [installdir]/after.txt");
            string target = TestPatch.Target("2.0.1.4");

            List<string> messages = RunWizard(TestPatch.PatchXml("2.0.1.5", actions, "Client"), target, null);

            Assert.True(Utilities.UpdateInfo.PatchItems["Client"].IsUpdateSuccess);
            Assert.True(File.Exists(Path.Combine(target, "before.txt")));
            Assert.Equal("patched", File.ReadAllText(Path.Combine(target, "after.txt")));
            Assert.Equal(new System.Version("2.0.1.5"), Utilities.GetVersion(Path.Combine(target, "Version.xml"), null).Version);
            // LicenseCenter refuses the import, and that refusal is the only message box. The item
            // still counts as updated.
            Assert.Equal(new[] { "导入授权中心失败:授权中心拒绝了此请求（授权中心替身）" }, messages);
        }

        [Fact]
        public void ServerFilesGoToTheLatestApplicationFolderAndTheirOwnPlaces()
        {
            string[] files = { "Server/Application/app.txt", "Server/Control/ctrl.txt" };
            // Application-2 holds both Version.xml and HotSwapLatest.xml, which marks it as the
            // latest application folder.
            string latest = TestPatch.Target("2.0.1.4", "Application-2/Version.xml");
            TestPatch.Write(latest, "Application-2/HotSwapLatest.xml", "");

            RunWizard(TestPatch.PatchXml("2.0.1.5", "", "Server"), latest, null, "Server", files);

            Assert.True(Utilities.UpdateInfo.PatchItems["Server"].IsUpdateSuccess);
            Assert.Equal("patched", File.ReadAllText(Path.Combine(latest, "Application-2/app.txt")));
            // Files under Server/Control go to Control, not to the application folder.
            Assert.Equal("patched", File.ReadAllText(Path.Combine(latest, "Control/ctrl.txt")));
            Assert.Equal(new System.Version("2.0.1.5"), Utilities.GetVersion(Path.Combine(latest, "Application-2/Version.xml"), null).Version);

            // No folder holds HotSwapLatest.xml: the plain Application folder takes the files.
            string plain = TestPatch.Target("2.0.1.4");
            RunWizard(TestPatch.PatchXml("2.0.1.5", "", "Server"), plain, null, "Server", files);

            Assert.True(Utilities.UpdateInfo.PatchItems["Server"].IsUpdateSuccess);
            Assert.Equal("patched", File.ReadAllText(Path.Combine(plain, "Application/app.txt")));
        }

        [Fact]
        public void CancelledUpdateFailsTheItemOrKeepsTheUnextractedPatch()
        {
            string target = TestPatch.Target("2.0.1.4");

            // Cancel once the patch file has been removed. The sleep in the Before action keeps
            // the update busy, so the click lands before bin/a.txt is copied.
            List<string> messages = RunWizard(TestPatch.PatchXml("2.0.1.5", TestPatch.ShAction("Before", "sleep 0.3"), "Client"), target, () => !File.Exists(Utilities.PatchFile));

            PatchItem item = Utilities.UpdateInfo.PatchItems["Client"];
            Assert.False(item.IsUpdateSuccess);
            Assert.Contains(Language.UpdateCancel, item.UpdateMessage);
            // The first message box is the cancel question, answered through AnswerMessageBoxes.
            Assert.Equal(Language.UpdateForm_CancelUpdateMsg, messages.First());
            Assert.False(File.Exists(Path.Combine(target, "bin/a.txt")));

            // Cancelled while the patch is extracted: nothing is updated and the patch stays.
            messages = RunWizard(TestPatch.PatchXml("2.0.1.5", "", "Client"), target, () => true);

            // The result is null, not false: the item was never tried.
            Assert.Null(Utilities.UpdateInfo.PatchItems["Client"].IsUpdateSuccess);
            Assert.Equal(new[] { Language.UpdateForm_CancelUpdateMsg }, messages);
            Assert.True(File.Exists(Utilities.PatchFile));
        }

        [Fact]
        public void MergeProgramInfoContainerReplacesByOidOrIdAndAddsMappings()
        {
            string folder = TestPatch.NewFolder();
            string dest = TestPatch.Write(folder, "Y.ProgramInfoContainer.dcxml", "<ProgramInfoContainer><ProgramInfos><ProgramInfo Oid=\"P1\"><Name>old</Name></ProgramInfo><ProgramInfo><Id>P2</Id><Name>old</Name></ProgramInfo></ProgramInfos></ProgramInfoContainer>");
            string source = TestPatch.Write(folder, "ProgramInfoContainer.dcxml", "<ProgramInfoContainer><ProgramInfos><ProgramInfo Oid=\"P1\"><Name>new</Name></ProgramInfo><ProgramInfo><Id>P2</Id><Name>new</Name></ProgramInfo></ProgramInfos>"
                + "<ProgramInfoReportMappings><ProgramInfoReportMapping><ProgramInfoId>P2</ProgramInfoId><ReportMapping><Id>R1</Id></ReportMapping></ProgramInfoReportMapping></ProgramInfoReportMappings></ProgramInfoContainer>");

            // P1 is matched by its Oid attribute and P2 by its Id element. Both keep one entry
            // each.
            UpdateControl.MergeProgramInfoContainer(source, dest);

            XElement[] programs = XDocument.Load(dest).Descendants("ProgramInfo").ToArray();
            Assert.Equal(new[] { "new", "new" }, programs.Select(p => (string)p.Element("Name")));
            // The mapping for P2 is moved into that ProgramInfo as ReportMappings.
            Assert.Equal("R1", (string)programs[1].Element("ReportMappings").Element("ReportMapping").Element("Id"));
        }

        /// <summary>
        /// Runs the wizard through the check of the item against the stand-in into the update; with
        /// cancelWhen, the finish button is clicked at the first timer tick at which it holds.
        /// </summary>
        private static List<string> RunWizard(string patchXml, string target, Func<bool> cancelWhen, string item = "Client", params string[] files)
        {
            PatchEntity patch = TestPatch.Open(patchXml, files);
            List<string> messages = new List<string>();
            using (LicenseCenter center = new LicenseCenter())
            using (UpdateForm form = new UpdateForm(patch, Utilities.UpdateInfo))
            using (TestPatch.AnswerMessageBoxes(messages))
            using (Timer finish = new Timer())
            {
                Button finishButton = TestPatch.Field<Button>(form, "finishButton");
                TestPatch.RunCheck(TestPatch.ShowCheckStep(form), center.Address, target, item);
                // A 1 ms interval makes the timer tick at the first chance the message loop gets
                // during the update. The finish click then runs on the UI thread.
                finish.Interval = 1;
                finish.Tick += (s, e) =>
                {
                    if (cancelWhen())
                    {
                        finish.Stop();
                        finishButton.PerformClick();
                    }
                };
                // With no condition the timer never starts, so no cancel click happens.
                finish.Enabled = cancelWhen != null;

                // PerformClick returns only after the update step has run and clicked Next itself,
                // which turns the finish button into Done.
                TestPatch.Field<Button>(form, "nextButton").PerformClick();
                Assert.Equal(Language.Done, finishButton.Text);
            }
            return messages;
        }
    }
}
