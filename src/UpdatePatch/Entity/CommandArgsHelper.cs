/*
 * Runs the first command handler whose CanProcess accepts args[0], and at most one handler runs.
 * The "sc" handler takes a target folder from args[1] or asks for one in a folder dialog. It then
 * extracts the SourceCode folder from the patch into a fresh temp folder, copies it to the target
 * and deletes the temp folder. Every path through it ends the process. Any exception thrown while
 * dispatching is logged, and the process exits with code -1.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;

namespace UpdatePatch.Entity
{
    internal static class CommandArgsHelper
    {
        public static void Apply(String[] args)
        {
            CommandArgs[] list = new CommandArgs[]
            {
                new ExtractCommandArgs(),
            };

            try
            {
                // An empty args array throws at args[0] before any handler is asked, and the catch
                // below handles it.
                foreach (var c in list)
                {
                    if (c.CanProcess(args[0]))
                    {
                        c.Apply(args);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.Log("处理命令时出现异常：" + ex.ToString() + Environment.NewLine + ex.StackTrace);
                Environment.Exit(-1);
            }
        }

        private abstract class CommandArgs
        {
            public abstract Boolean CanProcess(String command);
            public abstract void Apply(String[] args);
        }

        private class ExtractCommandArgs : CommandArgs
        {
            /// <summary>
            /// 目标路径。
            /// </summary>
            private String TargetPath { get; set; }

            public override Boolean CanProcess(String command)
            {
                if (command.StartsWith("/"))
                {
                    // Strips one leading slash, so "/sc", "/SC" and "sc" all match.
                    command = command.Substring(1);
                }
                return command.Equals("sc", StringComparison.OrdinalIgnoreCase);
            }

            public override void Apply(String[] args)
            {
                this.ParseArgs(args);

                if (String.IsNullOrEmpty(this.TargetPath))
                {
                    var dialog = new FolderBrowserDialog();
                    dialog.Description = "请选择解压的目标文件夹";
                    dialog.ShowNewFolderButton = true;
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        this.TargetPath = dialog.SelectedPath;
                    }
                    else
                    {
                        // Cancelling the dialog ends the process with code 0 without extracting
                        // anything.
                        Environment.Exit(0);
                    }
                }

                // Runs before ExtractFolder reads Utilities.PatchFile.
                Utilities.PickupPatch();
                // A random name under the temp directory gives each run its own extraction folder.
                String tempFolderPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                Utilities.ExtractFolder(Utilities.PatchFile, tempFolderPath, "SourceCode");
                String sourcePath = Path.Combine(tempFolderPath, @"@system\SourceCode");
                // The copy source is the @system\SourceCode subfolder inside the temp folder.
                Utilities.CopyFileAndSubFolder(sourcePath, this.TargetPath);
                try
                {
                    Directory.Delete(tempFolderPath, true);
                }
                catch { }
                Environment.Exit(0);
            }

            private void ParseArgs(String[] args)
            {
                if (args.Length < 1)
                {
                    throw new Exception("参数数量不足");
                }
                if (args.Length >= 2)
                {
                    // Backslashes become forward slashes, so C:\out\src becomes C:/out/src.
                    this.TargetPath = args[1].Replace('\\', '/');
                }
            }
        }
    }
}
