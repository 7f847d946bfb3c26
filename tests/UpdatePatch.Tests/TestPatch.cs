using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UpdatePatch.Tests
{
    /// <summary>
    /// Makes patch exes with the packaging stand-in and opens them the way Program.Main does.
    /// </summary>
    internal static class TestPatch
    {
        internal static readonly string BinDir = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// As in Program.Main: no WinForms synchronization context for Mono's HTTP client to wait on.
        /// </summary>
        static TestPatch()
        {
            WindowsFormsSynchronizationContext.AutoInstall = false;
        }

        internal static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        internal static string Write(string dir, string relativePath, string text)
        {
            string file = Path.Combine(dir, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text);
            return file;
        }

        internal static string PatchXml(string patchVersion, string actions, params string[] items)
        {
            return "<Patch><BaseVersion>2.0.1.4</BaseVersion><PatchVersion>" + patchVersion + "</PatchVersion><TypeKey>T1</TypeKey><PatchType>1</PatchType>"
                + string.Concat(items.Select(i => "<DataType>" + i + "</DataType>")) + "<ActionList>" + actions + "</ActionList></Patch>";
        }

        internal static string ShAction(string type, string script)
        {
            return "<Action><Name>" + type + "</Name><Item>Client</Item><ActionType>" + type + "</ActionType><Command>/bin/sh</Command><Argument>-c \"" + script + "\"</Argument><Delay>10</Delay></Action>";
        }

        /// <summary>
        /// A patch folder with the given Patch.XML, a licence file, one Client file, a source tree
        /// and the given files, each holding "patched".
        /// </summary>
        internal static string MakeExe(string patchXml, params string[] files)
        {
            string folder = NewFolder();
            Write(folder, "Patch.XML", patchXml);
            Write(folder, "@System/license.xml", "<ProgramInfo><FeatureCode>F1</FeatureCode><SoftwareId>S1</SoftwareId><Count>1</Count></ProgramInfo>");
            Write(folder, "Client/bin/a.txt", "patched");
            Write(folder, "@system/SourceCode/sub/b.cs", "source");
            foreach (string file in files)
            {
                Write(folder, file, "patched");
            }
            string exe = Path.Combine(BinDir, "Patch-" + Path.GetRandomFileName() + ".exe");
            PatchPacker.Program.Pack(Path.Combine(BinDir, "UpdatePatch.exe"), folder, exe);
            return exe;
        }

        /// <summary>
        /// The start of Program.Main for a patch exe: pick up the zip, extract Patch.XML and
        /// license.xml, read the patch.
        /// </summary>
        internal static PatchEntity Open(string patchXml, params string[] files)
        {
            Utilities.CreateTempDirectior();
            Assert.True(Utilities.PickupPatchZip(MakeExe(patchXml, files), Utilities.PatchFile));
            Utilities.ExtractPatchXML();
            Utilities.ExtractFile(Utilities.PatchFile, Utilities.PatchDataPath, "license.xml");
            Utilities.PatchInfo = Utilities.ReadConfig(Path.Combine(Utilities.PatchDataPath, "Patch.XML"));
            Utilities.UpdateInfo = new UpdateEntity();
            return Utilities.PatchInfo;
        }

        /// <summary>
        /// A target folder whose Version.xml (by default in the folder itself) holds the given
        /// version of the E10 product.
        /// </summary>
        internal static string Target(string version, string versionFile = "Version.xml")
        {
            string dir = NewFolder();
            Write(dir, versionFile, "<VersionObject><Version>" + version + "</Version><Product>E10</Product></VersionObject>");
            return dir;
        }

        internal static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        internal static void Click(CheckBox box)
        {
            typeof(CheckBox).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Answers every message box with Yes as it opens and keeps its text.
        /// </summary>
        internal static Timer AnswerMessageBoxes(List<string> texts)
        {
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    texts.Add(Field<string>(box, "msgbox_text"));
                    box.DialogResult = DialogResult.Yes;
                }
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// Shows the wizard and goes on to step 2 with every item ticked.
        /// </summary>
        internal static VersionCheckControl ShowCheckStep(UpdateForm form)
        {
            form.Show();
            Field<Button>(form, "nextButton").PerformClick();
            return (VersionCheckControl)Field<BaseControl>(form, "_currentStep");
        }

        /// <summary>
        /// Types the address and the item's folder into step 2 and clicks its check button.
        /// </summary>
        internal static void RunCheck(VersionCheckControl check, string address, string folder, string item = "Client")
        {
            Field<TextBox>(check, "licenseUriTextBox").Text = address;
            Field<Dictionary<string, CheckSet>>(check, "_dictSets")[item].DestPath.Text = folder;
            Field<Button>(check, "validButton").PerformClick();
        }
    }

    /// <summary>
    /// The licensing-center stand-in, started on a free port of this machine.
    /// </summary>
    internal sealed class LicenseCenter : IDisposable
    {
        private readonly Process _process;

        internal LicenseCenter()
        {
            Address = "http://127.0.0.1:" + FreePort() + "/";
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(TestPatch.BinDir, "LicenseCenter.exe") + "\" " + Address);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            _process = Process.Start(info);
            _process.StandardOutput.ReadLine();
        }

        internal string Address { get; private set; }

        internal static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            _process.Kill();
            _process.Dispose();
        }
    }
}
