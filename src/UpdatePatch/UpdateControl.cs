/*
 * Runs the patch-install step of a wizard: it extracts the patch archive into the patch data
 * folder, copies or merges each patch item's files into that item's destination folder, records
 * the installed patch version, and then passes license data from the patch to a license service.
 * LoadData drives the whole sequence on the UI thread. ShowPickupForm wraps ExtractPatchData,
 * whose SharpZipLib FastZip callbacks honour IsStop and record a file failure in _zipException,
 * and only a clean extraction leads on to UpdatePatchFile. UpdatePatchFile sends each item to
 * UpdateServer20, UpdateDeployServer20 or its own copy loop, runs before and after actions around
 * it, and reports progress through three delegates invoked on the control. IsStop is the shared
 * cancel signal, polled once per file, and DoEvents calls in every loop let the UI repaint and
 * take input while the work runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;
using ICSharpCode.SharpZipLib.Core;
using System.Xml;

namespace UpdatePatch
{
    /// <summary>
    /// Wizard page on BaseControl whose work runs synchronously inside LoadData on the UI thread;
    /// the public IsStop flag is the only way to interrupt it, and it is read once per file.
    /// </summary>
    public class UpdateControl : BaseControl
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label copyLabel;
        private System.Windows.Forms.TableLayoutPanel updatedTableLayoutPanel;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label itemLabel;
        /// <summary>
        /// Attaches the exception text of a failed item to that item's result icon in the results
        /// table.
        /// </summary>
        private System.Windows.Forms.ErrorProvider errorProvider;

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The three delegates are built once in the constructor and passed to Control.Invoke;
        /// because the update runs on the control's own thread, Invoke runs them synchronously
        /// before the copy loop continues.
        /// </summary>
        private Action<string> _displayItemMessage = null;
        private Action<string, int, int> _displayCopyMessage = null;
        private Action<PatchItem> _displayUpdatedMessage = null;
        /// <summary>
        /// Reset at the start of ExtractPatchData, set by ZipFileFailureHandler, and read by
        /// ShowPickupForm to decide whether the copy phase runs at all.
        /// </summary>
        private Exception _zipException = null;

        public UpdateControl()
        {
            InitializeComponent();
            _displayItemMessage = new Action<string>(CallbackShowItemMessage);
            _displayCopyMessage = new Action<string, int, int>(CallbackShowCopyMessage);
            _displayUpdatedMessage = new Action<PatchItem>(CallbackShowUpdateMessage);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; the results table starts with one 30-pixel header row, and
        /// CallbackShowUpdateMessage appends one 30-pixel row per reported item below it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.copyLabel = new System.Windows.Forms.Label();
            this.updatedTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.itemLabel = new System.Windows.Forms.Label();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.updatedTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("宋体", 15.75F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(33, 27);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(164, 21);
            this.label1.TabIndex = 0;
            this.label1.Text = "正在更新。。。";
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(37, 121);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(522, 23);
            this.progressBar.TabIndex = 1;
            // 
            // copyLabel
            // 
            this.copyLabel.AutoSize = true;
            this.copyLabel.Location = new System.Drawing.Point(35, 106);
            this.copyLabel.Name = "copyLabel";
            this.copyLabel.Size = new System.Drawing.Size(101, 12);
            this.copyLabel.TabIndex = 2;
            this.copyLabel.Text = "正复制。。。。。";
            // 
            // updatedTableLayoutPanel
            // 
            this.updatedTableLayoutPanel.ColumnCount = 2;
            this.updatedTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 71.77419F));
            this.updatedTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 28.22581F));
            this.updatedTableLayoutPanel.Controls.Add(this.label3, 0, 0);
            this.updatedTableLayoutPanel.Controls.Add(this.label4, 1, 0);
            this.updatedTableLayoutPanel.Location = new System.Drawing.Point(37, 163);
            this.updatedTableLayoutPanel.Name = "updatedTableLayoutPanel";
            this.updatedTableLayoutPanel.RowCount = 1;
            this.updatedTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.updatedTableLayoutPanel.Size = new System.Drawing.Size(248, 30);
            this.updatedTableLayoutPanel.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 12);
            this.label3.TabIndex = 0;
            this.label3.Text = "已更新项目";
            // 
            // label4
            // 
            this.label4.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(186, 9);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 12);
            this.label4.TabIndex = 0;
            this.label4.Text = "更新结果";
            // 
            // itemLabel
            // 
            this.itemLabel.AutoSize = true;
            this.itemLabel.Font = new System.Drawing.Font("宋体", 15.75F, System.Drawing.FontStyle.Bold);
            this.itemLabel.Location = new System.Drawing.Point(33, 70);
            this.itemLabel.Name = "itemLabel";
            this.itemLabel.Size = new System.Drawing.Size(82, 21);
            this.itemLabel.TabIndex = 0;
            this.itemLabel.Text = "Client";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // UpdateControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.updatedTableLayoutPanel);
            this.Controls.Add(this.itemLabel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.copyLabel);
            this.Controls.Add(this.progressBar);
            this.Name = "UpdateControl";
            this.updatedTableLayoutPanel.ResumeLayout(false);
            this.updatedTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region Override Methods

        /// <summary>
        /// Order matters: texts are set first, the result headers stay hidden during extraction,
        /// and they are shown only once copying starts.
        /// </summary>
        public override void LoadData()
        {
            SetLanguage();
            label3.Visible = false;
            label4.Visible = false;
            // False after a cancel, a failed archive entry or any exception during extraction, in
            // which case nothing is copied and no license call is made.
            bool needUpdate = ShowPickupForm();
            if (needUpdate)
            {
                label3.Visible = true;
                label4.Visible = true;
                UpdatePatchFile();
            }
            // The next button is clicked even when nothing was updated, so the wizard always moves
            // on after this page, whether the update succeeded, failed or was cancelled.
            _nextButton.Visible = true;
            _nextButton.Enabled = true;
            _nextButton.PerformClick();
        }

        public override void SaveData()
        {

        }

        /// <summary>
        /// Previous and next are hidden while the update runs, leaving only the finish button,
        /// relabelled from the UpdateControl_CancelMsg string.
        /// </summary>
        public override void SetControlState()
        {
            _previousButton.Enabled = false;
            _previousButton.Visible = false;
            _nextButton.Enabled = false;
            _nextButton.Visible = false;
            _finishButton.Text = Language.GetString("UpdateControl_CancelMsg");
            _finishButton.Enabled = true;
            _finishButton.Visible = true;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Installs every patch item in turn; a failure inside one item marks only that item as
        /// failed and the loop goes on, except for an ERROR101 message, which ends the loop. The
        /// license step afterwards runs in every case.
        /// </summary>
        private void UpdatePatchFile()
        {
            // Only items with these names, compared in lower case, get a version file written
            // after install; any other item is copied but leaves no version record.
            string[] ItemArray = new string[] { "client", "deployserver", "server", "webserver" };
            // Parsed outside the per-item try, so a malformed BaseVersion throws out of this
            // method before any item is touched.
            Version destVersion = new Version(this._patchInfo.BaseVersion);

            // Items are processed in the order the PatchItems dictionary enumerates them.
            List<PatchItem> ItemList = new List<PatchItem>();
            foreach (KeyValuePair<string, PatchItem> kv in _updateInfo.PatchItems)
            {
                ItemList.Add(kv.Value);
            }
            foreach (PatchItem item in ItemList)
            {
                try
                {
                    // The extraction put each item's files in a folder named after the item under
                    // PatchDataPath, e.g. PatchDataPath\client.
                    string soucePath = System.IO.Path.Combine(Utilities.PatchDataPath, item.Item);
                    string destPath = item.DestinationPath;
                    // Before actions run ahead of any copying; one that throws lands in the catch
                    // below, so the item is marked failed and none of its files are copied.
                    ExecuteAction(soucePath, destPath, item, ActionTypeEnum.Before);
                    // Server and deployserver have their own routines; client, webserver and any
                    // other name go through the generic copy below.
                    if (item.Item.ToLower().Equals("server"))
                    {
                        UpdateServer20(soucePath, destPath, item);
                    }
                    else if (item.Item.ToLower().Equals("deployserver"))
                    {
                        UpdateDeployServer20(soucePath, destPath, item);
                    }
                    else
                    {
                        this.Invoke(_displayItemMessage, item.Item);
                        string[] FilesArray = null;
                        int currentCopyCount = 0;
                        // Lists files in every subfolder; a missing item folder throws here and is
                        // reported as a failed item by the catch.
                        FilesArray = Directory.GetFiles(soucePath, "*.*", SearchOption.AllDirectories);
                        currentCopyCount = 0;
                        foreach (string file in FilesArray)
                        {
                            // DoEvents lets the page repaint and process the click that sets
                            // IsStop; the flag is checked once per file, so a cancel never
                            // interrupts a file mid-copy.
                            System.Windows.Forms.Application.DoEvents();
                            if (this.IsStop)
                            {
                                // Caught by the per-item catch, so this item is marked failed;
                                // IsStop stays true, so each later item that has files also stops
                                // at its first file.
                                throw new Exception(Language.UpdateCancel);
                            }

                            currentCopyCount++;
                            // Maps by text replacement of the source prefix, case-sensitive, e.g.
                            // PatchDataPath\client\bin\a.dll with destination D:\App becomes
                            // D:\App\bin\a.dll.
                            string destFile = file.Replace(soucePath, destPath);

                            // Files in a ProgramInfoContainerElement folder are merged entry by
                            // entry into one container in the same target folder instead of
                            // overwriting it.
                            if (IsProgramInfoContainer(file))
                            {
                                // Any file whose name contains .CHT. merges into the CHT
                                // container, e.g. Foo.CHT.dcxml goes into
                                // Y.ProgramInfoContainer.CHT.dcxml; every other file goes into
                                // Y.ProgramInfoContainer.dcxml.
                                if (Path.GetFileName(file).IndexOf(".CHT.", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    destFile = Path.Combine(Path.GetDirectoryName(destFile), "Y.ProgramInfoContainer.CHT.dcxml");
                                }
                                else
                                {
                                    destFile = Path.Combine(Path.GetDirectoryName(destFile), "Y.ProgramInfoContainer.dcxml");
                                }
                                // In this branch the merged source file stays in the patch data
                                // folder; only copied files are deleted.
                                MergeProgramInfoContainer(file, destFile);
                            }
                            else
                            {
                                if (!Directory.Exists(Path.GetDirectoryName(destFile)))
                                {
                                    Directory.CreateDirectory(Path.GetDirectoryName(destFile));
                                }
                                // Resetting attributes lets the overwriting copy replace a
                                // read-only or hidden target file.
                                if (File.Exists(destFile))
                                {
                                    File.SetAttributes(destFile, FileAttributes.Normal);
                                }
                                File.Copy(file, destFile, true);
                                // Each copied file is removed from the patch data folder, so files
                                // copied before a failure are no longer there for a later run.
                                File.Delete(file);
                            }
                            // The label shows the path relative to the item folder, and the counts
                            // drive the progress bar, e.g. file 3 of 10 fills it to 3/10.
                            this.Invoke(_displayCopyMessage, string.Format(Language.GetString("UpdateControl_Coping") + "{0}...", file.Replace(soucePath, "")), currentCopyCount, FilesArray.Length);
                        }
                        // Set only after every file went through without an exception.
                        item.IsUpdateSuccess = true;
                    }
                    // After actions run for every item kind, including server and deployserver,
                    // once their files are in place.
                    ExecuteAction(soucePath, destPath, item, ActionTypeEnum.After);
                    if (ItemArray.Contains(item.Item.ToLower()))
                    {
                        // GetVersionFile picks the file from the item name, destination and base
                        // version; WriteVersion writes nothing when version checks are off or that
                        // file does not exist.
                        WriteVersion(Utilities.GetVersionFile(item.Item, destPath, destVersion), this._patchInfo);
                    }
                }
                catch (Exception ex)
                {
                    // The full exception text, stack trace included, becomes the error tooltip on
                    // the item's result icon.
                    item.IsUpdateSuccess = false;
                    item.UpdateMessage = ex.ToString();
                    // A message starting with ERROR101 keeps only the message text, reports the
                    // item and ends the loop, so later items are neither installed nor listed; the
                    // break also skips the report below, so the item appears once.
                    if (ex.Message.StartsWith("ERROR101"))
                    {
                        item.UpdateMessage = ex.Message;
                        this.Invoke(_displayUpdatedMessage, item);
                        break;
                    }
                }
                // Every other item, successful or failed, gets its own result row.
                this.Invoke(_displayUpdatedMessage, item);
            }

            // Runs even after failed items or an ERROR101 break; any error here is shown in a
            // message box and does not change the item results.
            try
            {
                // The license data is read from license.xml in the @System folder of the extracted
                // patch data.
                string file = System.IO.Path.Combine(Utilities.PatchDataPath, @"@System\license.xml");
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(PatchPackage.ProgramInfo));
                PatchPackage.ProgramInfo programInfo = null;
                using (XmlTextReader reader = new XmlTextReader(file))
                {
                    // Read positions the reader on the first node of the file before the
                    // serializer takes over.
                    reader.Read();
                    programInfo = serializer.Deserialize(reader) as PatchPackage.ProgramInfo;
                    reader.Close();
                }
                PatchPackage.ILicenseService ls = new PatchPackage.LicenseService(this._updateInfo.LicenseUri);
                PatchPackage.LicenseOperator op = ls.AccreditTypekey(programInfo);
                // Both Success and UpdateFailedOrPass count as acceptable; any other status shows
                // the service's description to the user.
                if (op.Status != RENLANEX.License.LicensingService.Models.ServiceStatus.Success && op.Status != RENLANEX.License.LicensingService.Models.ServiceStatus.UpdateFailedOrPass)
                {
                    MessageBox.Show(string.Format("导入授权中心失败:{0}", op.Description));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("导入授权中心失败:{0}", ex));
            }
        }

        /// <summary>
        /// Files under the patch's Application folder are redirected into the application server
        /// folder returned by Utilities.GetLasterApplicationServerDir, or into the plain Application
        /// folder when it returns none; the rest keep their place under the target folder.
        /// </summary>
        private void UpdateServer20(string soucePath, string destPath, PatchItem item)
        {
            string appPath = Path.Combine(@destPath, "Application");
            string ctrlPath = Path.Combine(@destPath, "Control");
            string oldCtrl = System.IO.Path.Combine(@soucePath, "Control") + @"\";
            string destVerFile = string.Empty;
            // 新版服务文件升级预处理
            // 取出目标服务器的版本
            string latestAppPath = Utilities.GetLasterApplicationServerDir(destPath);
            // The default Application folder is used only when no application server folder is
            // found under the destination.
            if (!string.IsNullOrEmpty(latestAppPath))
            {
                appPath = latestAppPath;
            }
            destVerFile = Utilities.GetVersionFile(item.Item, item.DestinationPath, new Version(this._patchInfo.BaseVersion));
            // 复制文件
            this.Invoke(_displayItemMessage, item.Item);
            string[] FilesArray = null;
            int currentCopyCount = 0;
            FilesArray = Directory.GetFiles(soucePath, "*.*", SearchOption.AllDirectories);
            currentCopyCount = 0;
            foreach (string file in FilesArray)
            {
                System.Windows.Forms.Application.DoEvents();
                if (this.IsStop)
                {
                    throw new Exception(Language.UpdateCancel);
                }

                currentCopyCount++;
                // Replacement order matters: the Application prefix is swapped for appPath first,
                // then any remaining source prefix for destPath, e.g. src\Application\x.dll
                // becomes appPath\x.dll while src\Tools\y.dll becomes destPath\Tools\y.dll.
                string destFile = file.Replace(Path.Combine(soucePath, "Application"), appPath);
                destFile = destFile.Replace(soucePath, destPath);

                if (IsProgramInfoContainer(file))
                {
                    if (Path.GetFileName(file).IndexOf(".CHT.", StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        destFile = Path.Combine(Path.GetDirectoryName(destFile), "Y.ProgramInfoContainer.CHT.dcxml");
                    }
                    else
                    {
                        destFile = Path.Combine(Path.GetDirectoryName(destFile), "Y.ProgramInfoContainer.dcxml");
                    }
                    UpdateControl.MergeProgramInfoContainer(file, destFile);
                }
                else
                {
                    if (!Directory.Exists(Path.GetDirectoryName(destFile)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(destFile));
                    }
                    if (File.Exists(destFile))
                    {
                        File.SetAttributes(destFile, FileAttributes.Normal);
                    }
                    File.Copy(file, destFile, true);
                }
                // Unlike the other two copy loops, this one deletes the source file after a merge
                // as well as after a copy.
                File.Delete(file);
                this.Invoke(_displayCopyMessage, string.Format(Language.GetString("UpdateControl_Coping") + "{0}...", file.Replace(soucePath, "")), currentCopyCount, FilesArray.Length);
            }
            // Reached only when every file was handled; a cancel or I/O error propagates to
            // UpdatePatchFile, which marks the item failed.
            item.IsUpdateSuccess = true;
        }
        
        /// <summary>
        /// Copies the deployserver item with a straight source-to-destination mapping, as the
        /// generic branch does, but without touching version files; a cancel or I/O error
        /// propagates to the caller, which marks the item failed.
        /// </summary>
        private void UpdateDeployServer20(string soucePath, string destPath, PatchItem item)
        {
            // 取出目标服务器的版本
            string destVerFile = Utilities.GetVersionFile(item.Item, destPath, new Version(this._patchInfo.BaseVersion));
            
            // 复制文件
            this.Invoke(_displayItemMessage, item.Item);
            string[] FilesArray = null;
            int currentCopyCount = 0;
            FilesArray = Directory.GetFiles(soucePath, "*.*", SearchOption.AllDirectories);
            currentCopyCount = 0;
            foreach (string file in FilesArray)
            {
                System.Windows.Forms.Application.DoEvents();
                if (this.IsStop)
                {
                    throw new Exception(Language.UpdateCancel);
                }

                currentCopyCount++;
                string destFile = file.Replace(soucePath, destPath);

                if (IsProgramInfoContainer(file))
                {
                    if (Path.GetFileName(file).IndexOf(".CHT.", StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        destFile = Path.Combine(Path.GetDirectoryName(destFile), "Y.ProgramInfoContainer.CHT.dcxml");
                    }
                    else
                    {
                        destFile = Path.Combine(Path.GetDirectoryName(destFile), "Y.ProgramInfoContainer.dcxml");
                    }
                    UpdateControl.MergeProgramInfoContainer(file, destFile);
                }
                else
                {
                    if (!Directory.Exists(Path.GetDirectoryName(destFile)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(destFile));
                    }
                    if (File.Exists(destFile))
                    {
                        File.SetAttributes(destFile, FileAttributes.Normal);
                    }
                    File.Copy(file, destFile, true);
                    // Copied files are removed from the patch data folder, while merged container
                    // files are left in place.
                    File.Delete(file);
                }
                this.Invoke(_displayCopyMessage, string.Format(Language.GetString("UpdateControl_Coping") + "{0}...", file.Replace(soucePath, "")), currentCopyCount, FilesArray.Length);
            }
            item.IsUpdateSuccess = true;
        }
                
        /// <summary>
        /// When the file exists, the current Version ID and Directory plus the current time are
        /// stored as a new HistoryVersion, then Version takes the new ID and Directory, because
        /// appending an attribute of an existing name replaces it. An existing file must have a
        /// Version element with ID and Directory attributes and a HistoryVersions element. A
        /// missing file starts from an empty skeleton with no history entry.
        /// </summary>
        internal static void WriteHotSwapXml(string file, string patchVersion, string dir)
        {
            XmlDocument doc = new XmlDocument();
            if (File.Exists(file))
            {
                doc.Load(file);
                var node = doc.SelectSingleNode("//Version");
                var subNode = doc.CreateElement("HistoryVersion");
                var attr = doc.CreateAttribute("ID");
                attr.Value = node.Attributes["ID"].Value;
                subNode.Attributes.Append(attr);
                attr = doc.CreateAttribute("Directory");
                attr.Value = node.Attributes["Directory"].Value;
                subNode.Attributes.Append(attr);
                attr = doc.CreateAttribute("PatchTime");
                attr.Value = string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now);
                subNode.Attributes.Append(attr);
                doc.SelectSingleNode("//HistoryVersions").AppendChild(subNode);
            }
            else
            {
                doc.LoadXml(@"<Version><HistoryVersions/></Version>");
            }
            var versionNode = doc.SelectSingleNode("//Version");
            var attribute = doc.CreateAttribute("ID");
            attribute.Value = patchVersion;
            versionNode.Attributes.Append(attribute);
            attribute = doc.CreateAttribute("Directory");
            attribute.Value = dir;
            versionNode.Attributes.Append(attribute);
            doc.Save(file);
        }

        /// <summary>
        /// Copies the single entry whose Id child or Oid attribute equals sysResourceId from the
        /// source container into the target container, creating the target from a skeleton when
        /// absent. Returns false without touching anything when the source is not the expected
        /// container file for the patch type, and true after a merge. The code expects the source
        /// to contain a matching entry.
        /// </summary>
        internal static bool MergeSysResource(string sourceFile, string destFile, string sysResourceId, PatchTypeEnum patchType)
        {
            bool needHotSwap = false;
            XmlDocument doc = null;
            XmlDocument synDoc = null;
            XmlNamespaceManager manager = null;
            XmlNamespaceManager synNamespaceManager = null;
            XmlNode node, synNode;

            // Every patch type other than SysQuery takes the validator branch below.
            if (patchType == PatchTypeEnum.SysQuery)
            {
                // Only the query container and its zh-CHT variant are merged; any other file under
                // the resource folder yields false.
                if (!sourceFile.EndsWith(@"\SYS_QUERY\QueryProjectContainer.dcxml", StringComparison.OrdinalIgnoreCase) && !sourceFile.EndsWith(@"\SYS_QUERY\zh-CHT\QueryProjectContainer.CHT.dcxml", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
                doc = new XmlDocument();
                doc.Load(sourceFile);
                synDoc = new XmlDocument();
                if (!Directory.Exists(Path.GetDirectoryName(destFile)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(destFile));
                }
                if (File.Exists(destFile))
                {
                    synDoc.Load(destFile);
                }
                else
                {
                    synDoc.LoadXml(@"<QueryProjectContainer  xmlns=""http://schemas.dcms.com/configuration/QueryProjectContainerElement""><QueryProjects></QueryProjects></QueryProjectContainer>");
                }
                // Each document's elements sit in its root's default namespace, so a separate ns
                // prefix is bound for each document, otherwise the XPath would match nothing.
                manager = new XmlNamespaceManager(doc.NameTable);
                manager.AddNamespace("ns", doc.DocumentElement.NamespaceURI);
                synNamespaceManager = new XmlNamespaceManager(synDoc.NameTable);
                synNamespaceManager.AddNamespace("ns", synDoc.DocumentElement.NamespaceURI);
                // The union matches either an Id child element or an Oid attribute;
                // SelectSingleNode returns the first match in document order.
                node = doc.SelectSingleNode(@"//ns:QueryProjects/*[ns:Id='" + sysResourceId + @"']|//ns:QueryProjects/*[@Oid='" + sysResourceId + @"']", manager);
                synNode = synDoc.SelectSingleNode(@"//ns:QueryProjects/*[ns:Id='" + sysResourceId + @"']|//ns:QueryProjects/*[@Oid='" + sysResourceId + @"']", synNamespaceManager);
                // The old entry is removed before the import, so the target never holds two
                // entries for one id and the new entry always ends up last in the list.
                if (synNode != null)
                {
                    synNode.ParentNode.RemoveChild(synNode);
                }
                synNode = synDoc.ImportNode(node, true);
                synDoc.SelectSingleNode("//ns:QueryProjects", synNamespaceManager).AppendChild(synNode);
                synDoc.Save(destFile);
                needHotSwap = true;
            }
            else
            {
                if (!sourceFile.EndsWith(@"\SYS_VALIDATE\ValidatorSnippetContainer.dcxml", StringComparison.OrdinalIgnoreCase) && !sourceFile.EndsWith(@"\SYS_VALIDATE\zh-CHT\ValidatorSnippetContainer.CHT.dcxml", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
                doc = new XmlDocument();
                doc.Load(sourceFile);
                synDoc = new XmlDocument();
                if (!Directory.Exists(Path.GetDirectoryName(destFile)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(destFile));
                }
                if (File.Exists(destFile))
                {
                    synDoc.Load(destFile);
                }
                else
                {
                    synDoc.LoadXml(@"<ValidatorSnippetContainer  xmlns=""http://schemas.dcms.com/configuration/ValidatorSnippetContainerElement""><ValidatorSnippets></ValidatorSnippets></ValidatorSnippetContainer>");
                }
                manager = new XmlNamespaceManager(doc.NameTable);
                manager.AddNamespace("ns", doc.DocumentElement.NamespaceURI);
                synNamespaceManager = new XmlNamespaceManager(synDoc.NameTable);
                synNamespaceManager.AddNamespace("ns", synDoc.DocumentElement.NamespaceURI);
                // Same union lookup as the query branch, over ValidatorSnippets instead of
                // QueryProjects.
                node = doc.SelectSingleNode(@"//ns:ValidatorSnippets/*[ns:Id='" + sysResourceId + @"']|//ns:ValidatorSnippets/*[@Oid='" + sysResourceId + @"']", manager);
                synNode = synDoc.SelectSingleNode(@"//ns:ValidatorSnippets/*[ns:Id='" + sysResourceId + @"']|//ns:ValidatorSnippets/*[@Oid='" + sysResourceId + @"']", synNamespaceManager);
                if (synNode != null)
                {
                    synNode.ParentNode.RemoveChild(synNode);
                }
                synNode = synDoc.ImportNode(node, true);
                synDoc.SelectSingleNode("//ns:ValidatorSnippets", synNamespaceManager).AppendChild(synNode);
                synDoc.Save(destFile);
                needHotSwap = true;
            }

            return needHotSwap;
        }

        /// <summary>
        /// Merges a ProgramInfo container into the target in two passes. The first pass updates or
        /// adds each ProgramInfo, matched by Oid attribute when the source has one and by Id child
        /// text otherwise. The second pass attaches each ProgramInfoReportMapping to its
        /// ProgramInfo, replacing a mapping with the same Id. The target is always saved and true
        /// returned.
        /// </summary>
        internal static bool MergeProgramInfoContainer(string sourceFile, string destFile)
        {
            bool needHotSwap = false;
            XmlDocument doc = new XmlDocument();
            doc.Load(sourceFile);
            XmlDocument synDoc = new XmlDocument();
            if (!Directory.Exists(Path.GetDirectoryName(destFile)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(destFile));
            }
            if (File.Exists(destFile))
            {
                synDoc.Load(destFile);
            }
            else
            {
                // A missing target starts from a container with a default title setting and an
                // empty ProgramInfos list.
                synDoc.LoadXml(@"<ProgramInfoContainer><DefaultSetting><DefaultProgramInfoSetting><TitleExpression>请输入默认的标题</TitleExpression></DefaultProgramInfoSetting></DefaultSetting><ProgramInfos></ProgramInfos></ProgramInfoContainer>");
            }
            // No namespace manager is used here, so these files are matched with unqualified names
            // at any depth.
            XmlNodeList list = doc.SelectNodes("//ProgramInfo");
            foreach (XmlNode node in list)
            {
                string id = string.Empty;
                XmlNode locnode = null;
                if (node.Attributes["Oid"] != null)
                {
                    id = node.Attributes["Oid"].Value;
                    locnode = synDoc.SelectSingleNode("//ProgramInfo[@Oid='" + id + "']");
                }
                else
                {
                    id = node.SelectSingleNode("Id").InnerXml;
                    locnode = synDoc.SelectSingleNode("//ProgramInfo[Id='" + id + "']");
                }
                if (locnode != null)
                {
                    // Replacing the inner XML swaps the child elements but keeps the target's own
                    // attributes; the attribute loop below then updates those.
                    locnode.InnerXml = node.InnerXml;
                }
                else
                {
                    locnode = synDoc.CreateElement("ProgramInfo");
                    locnode.InnerXml = node.InnerXml;
                    //唯一需要特殊处理的点
                    var parent = synDoc.SelectSingleNode("//ProgramInfos");
                    // ProgramInfos can be missing only in an existing target file; it is then
                    // created under the ProgramInfoContainer root.
                    if (parent == null)
                    {
                        parent = synDoc.CreateElement("ProgramInfos");
                        synDoc.SelectSingleNode(@"//ProgramInfoContainer").AppendChild(parent);
                    }
                    parent.AppendChild(locnode);
                }
                // Appending an attribute with an existing name replaces it, so source values win
                // while target-only attributes remain.
                foreach (XmlAttribute attr in node.Attributes)
                {
                    XmlAttribute a = synDoc.CreateAttribute(attr.Name);
                    a.Value = attr.Value;
                    locnode.Attributes.Append(a);
                }
            }
            list = doc.SelectNodes("//ProgramInfoReportMapping");
            foreach (XmlNode node in list)
            {
                XmlNode locnode = null;
                // Here the Id child is tried before the Oid attribute, the reverse of the first
                // pass.
                locnode = synDoc.SelectSingleNode("//ProgramInfo[Id='" + node["ProgramInfoId"].InnerText + "']");
                if (locnode == null)
                {
                    locnode = synDoc.SelectSingleNode("//ProgramInfo[@Oid='" + node["ProgramInfoId"].InnerText + "']");
                }
                if (locnode == null)
                {
                    // A mapping with no matching ProgramInfo is dropped unless its ProgramInfoId
                    // element carries an Action attribute; then a placeholder ProgramInfo with
                    // Action Edit and that id as Oid is added to hold it.
                    if (node["ProgramInfoId"].HasAttribute("Action"))
                    {
                        locnode = synDoc.CreateElement("ProgramInfo");
                        XmlAttribute attr = synDoc.CreateAttribute("Action");
                        attr.Value = "Edit";
                        locnode.Attributes.Append(attr);
                        attr = synDoc.CreateAttribute("Oid");
                        attr.Value = node["ProgramInfoId"].InnerText;
                        locnode.Attributes.Append(attr);
                        synDoc.SelectSingleNode("//ProgramInfos").AppendChild(locnode);
                    }
                }
                if (locnode != null)
                {
                    XmlNode parent = locnode.SelectSingleNode("ReportMappings");
                    if (parent == null)
                    {
                        parent = synDoc.CreateElement("ReportMappings");
                        locnode.AppendChild(parent);
                    }
                    // The report mapping is matched by its Id child; a match has its contents
                    // fully replaced, otherwise a new mapping is appended at the end.
                    XmlNode subparent = parent.SelectSingleNode("ReportMapping[Id='" + node["ReportMapping"]["Id"].InnerText + "']");
                    if (subparent == null)
                    {
                        subparent = synDoc.CreateElement("ReportMapping");
                        parent.AppendChild(subparent);
                    }
                    subparent.InnerXml = node["ReportMapping"].InnerXml;
                }
            }
            synDoc.Save(destFile);
            needHotSwap = true;

            return needHotSwap;
        }

        /// <summary>
        /// Case-insensitive substring test that needs backslashes on both sides, e.g.
        /// C:\p\ProgramInfoContainerElement\a.dcxml matches while a file named
        /// ProgramInfoContainerElement.dcxml does not.
        /// </summary>
        internal static bool IsProgramInfoContainer(string file)
        {
            if (file.IndexOf("\\ProgramInfoContainerElement\\", StringComparison.OrdinalIgnoreCase) != -1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs, in list order, every action of the given type whose item name equals this item's,
        /// ignoring case, showing each action name with a full progress bar (100 of 100).
        /// </summary>
        private bool ExecuteAction(string sourcePath, string destPath, PatchItem item, ActionTypeEnum type)
        {
            bool needHotSwap = false;
            var actions = _patchInfo.ActionList.Where(p => p.ActionType == type && p.Item.ToLower().Equals(item.Item.ToLower()));
            foreach (var action in actions)
            {
                this.Invoke(_displayCopyMessage, string.Format("{0}", action.Name), 100, 100);
                // Trailing backslashes are trimmed from both paths before they are handed to
                // Utilities.ExecuteAction.
                Utilities.ExecuteAction(sourcePath.TrimEnd('\\'), destPath.TrimEnd('\\'), action);
            }

            return needHotSwap;
        }

        /// <summary>
        /// 写指定的文件的补丁程序的版本
        /// </summary>
        internal static void WriteVersion(string verFile, PatchEntity pe)
        {
            // With version checks off nothing is written; a missing version file is not created
            // either.
            if (pe.NoVersionCheck)
            {
                return;
            }

            if (File.Exists(verFile))
            {
                // Normal attributes let the save at the end overwrite a read-only version file.
                File.SetAttributes(verFile, FileAttributes.Normal);
                XmlDocument doc = new XmlDocument();
                XmlNode root = null;
                doc.Load(verFile);
                // New elements are appended under VersionObject, so a file without that root
                // cannot take a new element.
                root = doc.SelectSingleNode("VersionObject");

                XmlNode node, subNode;
                // Each patch type writes its own element; a type with no case here leaves the
                // document unchanged, though it is still saved.
                switch (pe.PatchType)
                {
                    case PatchTypeEnum.SmallVersion:
                        node = doc.SelectSingleNode(@"/VersionObject/Version");
                        if (node == null)
                        {
                            node = doc.CreateElement("Version");
                            root.AppendChild(node);
                        }
                        node.InnerText = pe.PatchVersion;
                        break;
                    case PatchTypeEnum.DailyVersion:
                        node = doc.SelectSingleNode(@"/VersionObject/PatchVersion");
                        if (node == null)
                        {
                            node = doc.CreateElement("PatchVersion");
                            root.AppendChild(node);
                        }
                        node.InnerText = pe.PatchVersion;
                        break;
                    case PatchTypeEnum.TypekeyVersion:
                        subNode = doc.SelectSingleNode("/VersionObject/TypekeyPatchVersions");
                        node = null;
                        if (subNode == null)
                        {
                            subNode = doc.CreateElement("TypekeyPatchVersions");
                            root.AppendChild(subNode);
                        }
                        // The absolute path is evaluated from the document root even though it is
                        // called on subNode; entries are keyed by TypeKey text and created with an
                        // empty Version, which is filled just below.
                        node = subNode.SelectSingleNode("/VersionObject/TypekeyPatchVersions/TypekeyPatchVersion[TypeKey='" + pe.TypeKey + @"']");
                        if (node == null)
                        {
                            node = doc.CreateElement(@"TypekeyPatchVersion");
                            node.InnerXml = @"<TypeKey>" + pe.TypeKey + @"</TypeKey><Version></Version>";
                            subNode.AppendChild(node);
                        }
                        node["Version"].InnerText = pe.PatchVersion;
                        break;
                    case PatchTypeEnum.SysQuery:
                        subNode = doc.SelectSingleNode("/VersionObject/SYS_QUERY");
                        node = null;
                        if (subNode == null)
                        {
                            subNode = doc.CreateElement("SYS_QUERY");
                            root.AppendChild(subNode);
                        }
                        // SYS_QUERY items are keyed by resource id the same way typekey entries
                        // are keyed by TypeKey.
                        node = subNode.SelectSingleNode("/VersionObject/SYS_QUERY/Item[Id='" + pe.SysResourceId + @"']");
                        if (node == null)
                        {
                            node = doc.CreateElement(@"Item");
                            node.InnerXml = @"<Id>" + pe.SysResourceId + @"</Id><Version></Version>";
                            subNode.AppendChild(node);
                        }
                        node["Version"].InnerText = pe.PatchVersion;
                        break;
                    case PatchTypeEnum.SysValidate:
                        subNode = doc.SelectSingleNode("/VersionObject/SYS_VALIDATE");
                        node = null;
                        if (subNode == null)
                        {
                            subNode = doc.CreateElement("SYS_VALIDATE");
                            root.AppendChild(subNode);
                        }
                        node = subNode.SelectSingleNode("/VersionObject/SYS_VALIDATE/Item[Id='" + pe.SysResourceId + @"']");
                        if (node == null)
                        {
                            node = doc.CreateElement(@"Item");
                            node.InnerXml = @"<Id>" + pe.SysResourceId + @"</Id><Version></Version>";
                            subNode.AppendChild(node);
                        }
                        node["Version"].InnerText = pe.PatchVersion;
                        break;
                    // PFVersion is always set; advise version and info are written only when
                    // AdviseVersion is non-empty and removed otherwise, so no older advice is left
                    // behind.
                    case PatchTypeEnum.Platform:
                        node = doc.SelectSingleNode(@"/VersionObject/PFVersion");
                        if (node == null)
                        {
                            node = doc.CreateElement("PFVersion");
                            root.AppendChild(node);
                        }
                        node.InnerText = pe.PatchVersion;
                        if (!string.IsNullOrEmpty(pe.AdviseVersion))
                        {
                            node = doc.SelectSingleNode(@"/VersionObject/PFAdviseVersion");
                            if (node == null)
                            {
                                node = doc.CreateElement("PFAdviseVersion");
                                root.AppendChild(node);
                            }
                            node.InnerText = pe.AdviseVersion;
                            node = doc.SelectSingleNode(@"/VersionObject/PFAdviseInfo");
                            if (node == null)
                            {
                                node = doc.CreateElement("PFAdviseInfo");
                                root.AppendChild(node);
                            }
                            node.InnerText = pe.AdviseInfo;
                        }
                        else
                        {
                            node = doc.SelectSingleNode(@"/VersionObject/PFAdviseVersion");
                            if (node != null)
                            {
                                node.ParentNode.RemoveChild(node);
                            }
                            node = doc.SelectSingleNode(@"/VersionObject/PFAdviseInfo");
                            if (node != null)
                            {
                                node.ParentNode.RemoveChild(node);
                            }
                        }
                        break;
                }

                doc.Save(verFile);
            }
        }

        /// <summary>
        /// True only when extraction finished without a cancel and without a failed entry; the
        /// failure, or an exception such as a missing archive, is logged and yields false.
        /// </summary>
        private bool ShowPickupForm()
        {
            bool result = false;
            try
            {
                ExtractPatchData();
                if (this.IsStop || this._zipException != null)
                {
                    result = false;
                    if (this._zipException != null)
                    {
                        Utilities.Log("提取数据包出现异常：" + this._zipException.ToString());
                    }
                }
                else
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                Utilities.Log("提取数据包出现异常：" + ex.ToString());
            }
            return result;
        }

        private void CallbackShowItemMessage(string obj)
        {
            itemLabel.Text = obj;
            System.Windows.Forms.Application.DoEvents();
        }

        private void CallbackShowCopyMessage(string obj, int currentCount, int totalCount)
        {
            copyLabel.Text = obj;
            // Maximum is set before Value because Value must lie between Minimum and Maximum, e.g.
            // 3 of 10 sets Maximum 10 and then Value 3.
            progressBar.Maximum = totalCount;
            progressBar.Value = currentCount;
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Appends one row per reported item; RowCount grows by one and the height follows at 30
        /// pixels a row, e.g. after two items there are 3 rows and 90 pixels. Both the success path
        /// and the catch in UpdatePatchFile set IsUpdateSuccess before this is called, so reading
        /// Value is backed by those paths.
        /// </summary>
        private void CallbackShowUpdateMessage(PatchItem obj)
        {
            int row = updatedTableLayoutPanel.RowCount;
            updatedTableLayoutPanel.RowCount = 1 + row;
            updatedTableLayoutPanel.Height = updatedTableLayoutPanel.RowCount * 30;
            Label label = new Label();
            label.Text = obj.Item;
            label.Anchor = AnchorStyles.Left;
            label.AutoSize = true;
            updatedTableLayoutPanel.Controls.Add(label);
            updatedTableLayoutPanel.SetRow(label, row);
            updatedTableLayoutPanel.SetColumn(label, 0);
            PictureBox picBox = new PictureBox();
            picBox.SizeMode = PictureBoxSizeMode.AutoSize;
            picBox.Anchor = AnchorStyles.None;
            if (obj.IsUpdateSuccess.Value)
            {
                picBox.Image = Properties.Resources.check;
            }
            else
            {
                picBox.Image = Properties.Resources.uncheck;
                // Hovering over a failed item's icon shows its UpdateMessage.
                errorProvider.SetError(picBox, obj.UpdateMessage);
            }
            updatedTableLayoutPanel.Controls.Add(picBox);
            updatedTableLayoutPanel.SetRow(picBox, row);
            updatedTableLayoutPanel.SetColumn(picBox, 1);
            updatedTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            System.Windows.Forms.Application.DoEvents();
        }
 
        #endregion

        /// <summary>
        /// Set from outside through IsStop and read by the copy loops and zip callbacks; nothing in
        /// this class sets it back to false.
        /// </summary>
        private bool isStop = false;

        public bool IsStop
        {
            get { return isStop; }
            set { isStop = value; }
        }
 
        /// <summary>
        /// 提取数据包
        /// </summary>
        /// <returns>是否提取成功</returns>
        private bool ExtractPatchData()
        {
            this.Invoke(_displayItemMessage, Language.PickupZipMsg);
            bool isSuccessful = false;
            _zipException = null;
            // The three handlers let FastZip poll IsStop during and after each entry and record
            // the first failure that stops it.
            FastZip fastZip = new FastZip(new FastZipEvents() { Progress = new ProgressHandler(this.ZipProgressHandler), CompletedFile = new CompletedFileHandler(this.ZipCompletedFileHandler), FileFailure = new FileFailureHandler(this.ZipFileFailureHandler) });
            fastZip.CreateEmptyDirectories = true;
            // Extracts everything into PatchDataPath, overwriting existing files, with no confirm
            // callback, empty filters and file times restored, creating empty folders too.
            fastZip.ExtractZip(Utilities.PatchFile, Utilities.PatchDataPath, FastZip.Overwrite.Always, null, "", "", true);
            isSuccessful = !this.IsStop && _zipException == null;
            // The archive is deleted only after an ExtractZip that neither threw nor was stopped by
            // a cancel or a failed file, so an unfinished extraction leaves it in place.
            if (isSuccessful)
            {
                File.Delete(Utilities.PatchFile);
            }
            return isSuccessful;
        }

        /// <summary>
        /// Progress refers to the current entry's bytes, cast to int for the progress bar; clearing
        /// ContinueRunning asks FastZip to stop.
        /// </summary>
        private void ZipProgressHandler(object sender, ICSharpCode.SharpZipLib.Core.ProgressEventArgs e)
        {
            System.Windows.Forms.Application.DoEvents();
            if (this.IsStop)
            {
                e.ContinueRunning = false;
            }
            this.Invoke(_displayCopyMessage, string.Format(Language.PickupTitleMsg + "：{0}...", e.Name), (int)e.Processed, (int)e.Target);
        }

        /// <summary>
        /// Gives a cancel a chance to stop extraction after each completed file as well.
        /// </summary>
        private void ZipCompletedFileHandler(System.Object sender, ICSharpCode.SharpZipLib.Core.ScanEventArgs e)
        {
            System.Windows.Forms.Application.DoEvents();
            if (this.IsStop)
            {
                e.ContinueRunning = false;
            }
        }

        /// <summary>
        /// Any failed entry stops the whole extraction, and the stored exception makes
        /// ShowPickupForm skip the copy phase.
        /// </summary>
        private void ZipFileFailureHandler(System.Object sender, ICSharpCode.SharpZipLib.Core.ScanFailureEventArgs e)
        {
            System.Windows.Forms.Application.DoEvents();
            e.ContinueRunning = false;
            _zipException = e.Exception;
        }

        private void SetLanguage()
        {
            label1.Text = Language.GetString("UpdateControl_Title");
            copyLabel.Text = Language.GetString("UpdateControl_Coping");
            label3.Text = Language.GetString("UpdateControl_Item");
            label4.Text = Language.GetString("UpdateControl_Value");
        }

        /// <summary>
        /// Reads the TypeKey and Version pairs from the item's version file into a dictionary that
        /// ignores key case, returning an empty one when the file is absent. Versions are cut to
        /// four parts, as System.Version takes at most four, e.g. 1.2.3.4.5 becomes 1.2.3.4. A
        /// duplicate key makes Add throw, as does a version with fewer than two parts.
        /// </summary>
        internal static Dictionary<string, Version> GetTypekeyVersion(PatchItem item, PatchEntity pe)
        {
            Dictionary<string, Version> tkVers = new Dictionary<string, Version>(StringComparer.OrdinalIgnoreCase);
            string file = Utilities.GetVersionFile(item.Item, item.DestinationPath, new Version(pe.BaseVersion));
            if (!String.IsNullOrEmpty(file) && File.Exists(file))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(file);
                XmlNodeList nodeList = doc.SelectNodes("/VersionObject/TypekeyPatchVersions/TypekeyPatchVersion");
                foreach (XmlNode node in nodeList)
                {
                    var vstr = node["Version"].InnerText.Split('.');
                    string v = string.Empty;
                    if (vstr.Length > 4)
                    {
                        v = string.Join(".", vstr, 0, 4);
                    }
                    else
                    {
                        v = string.Join(".", vstr);
                    }
                    tkVers.Add(node["TypeKey"].InnerText, new Version(v));
                }
            }
            return tkVers;
        }

        /// <summary>
        /// Returns false only for a SmallVersion patch, with version checks on, whose file belongs
        /// to a typekey already at a newer version. A file belongs to a key when its path holds a
        /// folder of that name, e.g. key ABC and C:\p\abc\x.xml, or it is a dll whose name contains
        /// .key., e.g. Y.Abc.Core.dll. Only the first matching key in dictionary order is checked.
        /// </summary>
        internal static bool IsUpdateBySmallVersion(Dictionary<string, Version> typeVersions, string file, PatchEntity pe)
        {
            bool isUpdate = true;

            if (pe.NoVersionCheck)
            {
                return true;
            }
            
            bool isSkipped = false;
            if (pe.PatchType == PatchTypeEnum.SmallVersion)
            {
                foreach (KeyValuePair<string, Version> kv in typeVersions)
                {
                    if (file.ToLower().Contains(@"\" + kv.Key.ToLower() + @"\"))
                    {
                        Version pv = new Version(pe.PatchVersion);
                        if (pv.Major > 1)
                            isSkipped = pv.CompareTo(kv.Value) < 0;
                        else
                            isSkipped = pv.CompareTo(kv.Value) <= 0;
                        if (isSkipped)
                        {
                            isUpdate = false;
                        }
                        break;
                    }
                    else if (Path.GetFileName(file).ToLower().Contains("." + kv.Key.ToLower() + ".") && Path.GetExtension(file).ToLower().Equals(".dll"))
                    {
                        Version pv = new Version(pe.PatchVersion);
                        if (pv.Major > 1)
                            isSkipped = pv.CompareTo(kv.Value) < 0;
                        else
                            isSkipped = pv.CompareTo(kv.Value) <= 0;
                        if (isSkipped)
                        {
                            isUpdate = false;
                        }
                        break;
                    }
                }
            }

            return isUpdate;
        }

        internal static bool IsUpdateByFileVersion(string sourceFile, string destFile)
        {
            return true;
        }
    }
}
