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
            string actions = TestPatch.ShAction("Before", "test -e [installdir]/bin || touch [installdir]/before.txt")
                + TestPatch.ShAction("After", "cp [installdir]/bin/a.txt [installdir]/after.txt");
            string target = TestPatch.Target("2.0.1.4");

            List<string> messages = RunWizard(TestPatch.PatchXml("2.0.1.5", actions, "Client"), target, false);

            Assert.True(Utilities.UpdateInfo.PatchItems["Client"].IsUpdateSuccess);
            Assert.True(File.Exists(Path.Combine(target, "before.txt")));
            Assert.Equal("patched", File.ReadAllText(Path.Combine(target, "after.txt")));
            Assert.Equal(new System.Version("2.0.1.5"), Utilities.GetVersion(Path.Combine(target, "Version.xml"), null).Version);
            Assert.Equal(new[] { "导入授权中心失败:授权中心拒绝了此请求（授权中心替身）" }, messages);
        }

        [Fact]
        public void CancelledUpdateMarksTheItemFailed()
        {
            string target = TestPatch.Target("2.0.1.4");

            List<string> messages = RunWizard(TestPatch.PatchXml("2.0.1.5", TestPatch.ShAction("Before", "sleep 0.3"), "Client"), target, true);

            PatchItem item = Utilities.UpdateInfo.PatchItems["Client"];
            Assert.False(item.IsUpdateSuccess);
            Assert.Contains(Language.UpdateCancel, item.UpdateMessage);
            Assert.Equal(Language.UpdateForm_CancelUpdateMsg, messages.First());
            Assert.False(File.Exists(Path.Combine(target, "bin/a.txt")));
        }

        [Fact]
        public void MergeProgramInfoContainerReplacesByOidOrIdAndAddsMappings()
        {
            string folder = TestPatch.NewFolder();
            string dest = TestPatch.Write(folder, "Y.ProgramInfoContainer.dcxml", "<ProgramInfoContainer><ProgramInfos><ProgramInfo Oid=\"P1\"><Name>old</Name></ProgramInfo><ProgramInfo><Id>P2</Id><Name>old</Name></ProgramInfo></ProgramInfos></ProgramInfoContainer>");
            string source = TestPatch.Write(folder, "ProgramInfoContainer.dcxml", "<ProgramInfoContainer><ProgramInfos><ProgramInfo Oid=\"P1\"><Name>new</Name></ProgramInfo><ProgramInfo><Id>P2</Id><Name>new</Name></ProgramInfo></ProgramInfos>"
                + "<ProgramInfoReportMappings><ProgramInfoReportMapping><ProgramInfoId>P2</ProgramInfoId><ReportMapping><Id>R1</Id></ReportMapping></ProgramInfoReportMapping></ProgramInfoReportMappings></ProgramInfoContainer>");

            UpdateControl.MergeProgramInfoContainer(source, dest);

            XElement[] programs = XDocument.Load(dest).Descendants("ProgramInfo").ToArray();
            Assert.Equal(new[] { "new", "new" }, programs.Select(p => (string)p.Element("Name")));
            Assert.Equal("R1", (string)programs[1].Element("ReportMappings").Element("ReportMapping").Element("Id"));
        }

        /// <summary>
        /// Runs the wizard through the check against the stand-in into the update; with cancel,
        /// the finish button is clicked once the patch is extracted.
        /// </summary>
        private static List<string> RunWizard(string patchXml, string target, bool cancel)
        {
            PatchEntity patch = TestPatch.Open(patchXml);
            List<string> messages = new List<string>();
            using (LicenseCenter center = new LicenseCenter())
            using (UpdateForm form = new UpdateForm(patch, Utilities.UpdateInfo))
            using (TestPatch.AnswerMessageBoxes(messages))
            using (Timer finish = new Timer())
            {
                Button finishButton = TestPatch.Field<Button>(form, "finishButton");
                TestPatch.RunCheck(TestPatch.ShowCheckStep(form), center.Address, target);
                finish.Interval = 1;
                finish.Tick += (s, e) =>
                {
                    if (!File.Exists(Utilities.PatchFile))
                    {
                        finish.Stop();
                        finishButton.PerformClick();
                    }
                };
                finish.Enabled = cancel;

                TestPatch.Field<Button>(form, "nextButton").PerformClick();
                Assert.Equal(Language.Done, finishButton.Text);
            }
            return messages;
        }
    }
}
