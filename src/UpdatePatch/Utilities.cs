/*
 * Static helpers for a self-extracting patch installer. PickupPatch makes a fresh random temp
 * folder, reads the zip appended to the running executable and writes it to PatchFile. The
 * Extract* methods then use SharpZipLib FastZip to pull the Patch.XML, readme, DeployServer
 * entries or the whole package into PatchDataPath, and ReadConfig turns Patch.XML into a
 * PatchEntity. Other helpers read Version.xml files, locate resource versions, compare files by
 * MD5, manage processes and Windows services, run configured actions, read and write one registry
 * key and pick localized strings. TempPath, PatchInfo, UpdateInfo and IsMarsCall are process-wide
 * static state. PatchFile and PatchDataPath are only usable once TempPath is set, and
 * ExtractPatchData deletes PatchFile, so any other extraction from it must come first.
 */
namespace UpdatePatch
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Management;
    using System.Reflection;
    using System.Resources;
    using System.ServiceProcess;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Linq;
    using ICSharpCode.SharpZipLib.Core;
    using ICSharpCode.SharpZipLib.Zip;
    using Microsoft.Win32;

    /// <summary>
    /// 工具辅助类。
    /// </summary>
    internal class Utilities
    {
        /// <summary>
        /// 默认产品名称。
        /// </summary>
        public static readonly string Default_Product_Name = "E10";

        /// <summary>
        /// Stays null until CreateTempDirectior or CreateTest assigns it. Until then, PatchFile and
        /// PatchDataPath fail, because Path.Combine rejects a null first argument.
        /// </summary>
        private static string tempPath;

        /// <summary>
        /// Shared patch description for every caller of the class. ReadConfig returns a new entity
        /// and does not store it here, so a caller must assign it.
        /// </summary>
        private static PatchEntity _patchInfo;

        /// <summary>
        /// Shared upgrade description. Nothing in this class reads or writes it apart from its
        /// property.
        /// </summary>
        private static UpdateEntity _updateInfo;

        /// <summary>
        /// Lock target that lets only one thread at a time append to the log file, so lines from
        /// concurrent callers are not interleaved.
        /// </summary>
        private static object _logSyncObject = new object();

        /// <summary>
        /// False by default. GetProcessInPath reads it to decide whether to skip one specific
        /// client executable.
        /// </summary>
        private static bool _isMarsCall = false;

        /// <summary>
        /// Gets or sets temp的路径。
        /// </summary>
        public static string TempPath
        {
            get { return tempPath; }
            private set { tempPath = value; }
        }

        /// <summary>
        /// Gets 压缩文件路径。
        /// </summary>
        public static string PatchFile
        {
            // Rebuilt from TempPath on every read, so it always points into the current temp
            // folder as <TempPath>\PatchData.TMP. ExtractPatchData deletes this file.
            get { return Path.Combine(TempPath, "PatchData.TMP"); }
        }

        /// <summary>
        /// Gets 压缩文件解压后的路径。
        /// </summary>
        public static string PatchDataPath
        {
            // Target folder for every extraction, <TempPath>\Extract. CreateTempDirectior and
            // CreateTest create it.
            get { return Path.Combine(TempPath, "Extract"); }
        }

        /// <summary>
        /// Gets or sets 补丁信息。
        /// </summary>
        public static PatchEntity PatchInfo
        {
            get { return _patchInfo; }
            set { _patchInfo = value; }
        }

        /// <summary>
        /// Gets or sets 升版信息。
        /// </summary>
        public static UpdateEntity UpdateInfo
        {
            get { return _updateInfo; }
            set { _updateInfo = value; }
        }

        /// <summary>
        /// Gets 日志。
        /// </summary>
        /// <value>log file.</value>
        public static string LogFile
        {
            // Recomputed on every access and sits beside the running executable, so every run
            // appends to the same LOG.LOG rather than to the temp folder.
            get { return Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "LOG.LOG"); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether 是否是Mars调用，启动Mars PDA。
        /// </summary>
        public static bool IsMarsCall
        {
            // Set by the caller before GetProcessInPath runs. Changing it afterwards has no effect
            // on a list already returned.
            get { return _isMarsCall; }
            set { _isMarsCall = value; }
        }

        /// <summary>
        /// 获取包信息。
        /// </summary>
        /// <param name="configFile">Config File.</param>
        /// <returns>PatchXml entity.</returns>
        internal static PatchEntity ReadConfig(string configFile)
        {
            // A missing config file gives a fresh entity with only its default values. When the
            // file exists, BaseVersion, PatchVersion, TypeKey and PatchType must be present,
            // because .Value on a missing element throws. PatchType must be an integer string,
            // which is cast to PatchTypeEnum.
            PatchEntity patchInfo = new PatchEntity();
            if (File.Exists(configFile))
            {
                XElement root = XElement.Load(configFile);
                patchInfo.BaseVersion = root.Element("BaseVersion").Value;
                patchInfo.PatchVersion = root.Element("PatchVersion").Value;
                patchInfo.TypeKey = root.Element("TypeKey").Value;
                patchInfo.PatchType = (PatchTypeEnum)Convert.ToInt32(root.Element("PatchType").Value);
                // Both readme names are cleared here no matter what the XML holds.
                patchInfo.ReadmeFile = string.Empty;
                patchInfo.ReadmeCHTFile = string.Empty;
                // Descendants searches at any depth, so every DataType element in the file is
                // added to PatchItems in document order, not only direct children of the root.
                IEnumerable<XElement> datatypes = root.Descendants("DataType");
                foreach (XElement app in datatypes)
                {
                    patchInfo.PatchItems.Add(app.Value);
                }

                XElement actionlist = root.Element("ActionList");
                if (actionlist != null)
                {
                    IEnumerable<XElement> actions = actionlist.Descendants("Action");
                    foreach (XElement action in actions)
                    {
                        ActionEntity entity = new ActionEntity();
                        entity.Name = action.Element("Name").Value;
                        entity.Item = action.Element("Item").Value;
                        // Enum.Parse accepts either a member name (case-sensitive) or a numeric
                        // string, and throws ArgumentException for anything else.
                        entity.ActionType = (ActionTypeEnum)Enum.Parse(typeof(ActionTypeEnum), action.Element("ActionType").Value);
                        entity.Command = action.Element("Command").Value;
                        entity.Argument = action.Element("Argument").Value;
                        // Delay is in seconds. ExecuteAction multiplies it by 1000, so an absent
                        // element (-1) becomes -1000 ms and StartProcess waits until the process
                        // exits, while 0 means it does not wait at all.
                        if (action.Element("Delay") != null)
                        {
                            entity.Delay = Convert.ToInt32(action.Element("Delay").Value);
                        }
                        else
                        {
                            entity.Delay = -1;
                        }

                        patchInfo.ActionList.Add(entity);
                    }
                }

                // Defaults to "B". GetResourceVersion only builds a file path for "B", "C" or "I".
                if (root.Element("ProductType") != null)
                {
                    patchInfo.ProductType = root.Element("ProductType").Value;
                }
                else
                {
                    patchInfo.ProductType = "B";
                }

                // Convert.ToBoolean accepts "true" or "false" in any letter case and throws
                // FormatException on other text.
                if (root.Element("IsSrms") != null)
                {
                    patchInfo.IsSrms = Convert.ToBoolean(root.Element("IsSrms").Value);
                }
                else
                {
                    patchInfo.IsSrms = false;
                }

                if (root.Element("IsAccumulatedPerMonth") != null)
                {
                    bool isAccumulatedPerMonth;
                    // Unlike the other flags, TryParse is used here, so invalid text such as "yes"
                    // gives false instead of throwing.
                    bool.TryParse(root.Element("IsAccumulatedPerMonth").Value, out isAccumulatedPerMonth);
                    patchInfo.IsAccumulatedPerMonth = isAccumulatedPerMonth;
                }
                else
                {
                    patchInfo.IsAccumulatedPerMonth = false;
                }

                if (root.Element("NoVersionCheck") != null)
                {
                    patchInfo.NoVersionCheck = Convert.ToBoolean(root.Element("NoVersionCheck").Value);
                }
                else
                {
                    patchInfo.NoVersionCheck = false;
                }

                if (root.Element("SysResourceId") != null)
                {
                    patchInfo.SysResourceId = root.Element("SysResourceId").Value;
                }
                else
                {
                    patchInfo.SysResourceId = string.Empty;
                }

                if (root.Element("AdviseVersion") != null)
                {
                    patchInfo.AdviseVersion = root.Element("AdviseVersion").Value;
                }
                else
                {
                    patchInfo.AdviseVersion = string.Empty;
                }

                if (root.Element("AdviseInfo") != null)
                {
                    patchInfo.AdviseInfo = root.Element("AdviseInfo").Value;
                }
                else
                {
                    patchInfo.AdviseInfo = string.Empty;
                }

                // Unlike the optional elements above, Product is left untouched when absent rather
                // than being set to a default.
                if (root.Element("Product") != null)
                {
                    patchInfo.Product = root.Element("Product").Value;
                }
            }

            return patchInfo;
        }

        /// <summary>
        /// 复制目录。
        /// </summary>
        /// <param name="sourcePath">Source path.</param>
        /// <param name="destinationPath">Destination path.</param>
        internal static void CopyFileAndSubFolder(string sourcePath, string destinationPath)
        {
            // A missing source folder is silently ignored. The destination is created on demand,
            // and subfolders are copied by recursion.
            if (!Directory.Exists(sourcePath))
            {
                return;
            }

            string[] files = Directory.GetFiles(sourcePath, "*.*");
            if (!Directory.Exists(destinationPath))
            {
                Directory.CreateDirectory(destinationPath);
            }

            string standardDesPath = null;
            foreach (string f in files)
            {
                standardDesPath = Path.Combine(destinationPath, Path.GetFileName(f));
                // File.Copy without the overwrite flag throws IOException if a file of that name
                // already exists in the destination.
                File.Copy(f, standardDesPath);
                // Resets the copy's attributes so that a read-only or hidden source file does not
                // give a read-only copy that a later overwrite or delete would refuse.
                File.SetAttributes(standardDesPath, FileAttributes.Normal);
            }

            string[] directories = Directory.GetDirectories(sourcePath, "*.*");
            foreach (string d in directories)
            {
                // The folder is created before the recursive call so that empty source subfolders
                // still appear in the destination.
                Directory.CreateDirectory(Path.Combine(destinationPath, Path.GetFileName(d)));
                CopyFileAndSubFolder(d, Path.Combine(destinationPath, Path.GetFileName(d)));
            }
        }

        /// <summary>
        /// 从EXE文件拾取包文件。
        /// </summary>
        /// <returns>true or false.</returns>
        internal static bool PickupPatch()
        {
            // Each call makes a new random temp folder and replaces TempPath, so an earlier temp
            // folder is no longer reachable through DeleteTemp.
            bool result = false;
            CreateTempDirectior();
            // CodeBase is a file URI. Uri.LocalPath turns it into an ordinary path to the running
            // executable, which carries the appended package.
            string currentExeFile = new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath;
            result = PickupPatchZip(currentExeFile, PatchFile);
            return result;
        }

        /// <summary>
        /// 从EXE文件提取包。
        /// </summary>
        /// <param name="exeFile">EXE file.</param>
        /// <param name="zipFile">压缩文件.</param>
        /// <returns>true or false.</returns>
        internal static bool PickupPatchZip(string exeFile, string zipFile)
        {
            // Expected layout is [executable bytes][zip of N bytes][N as a 4-byte Int32]. For a
            // 10,000,000-byte file whose last four bytes hold 2,000,000, reading starts at offset
            // 10,000,000 − 2,000,004 = 7,999,996 and takes 2,000,000 bytes. Returns false, and
            // writes nothing, when N is not smaller than the file length.
            bool result = false;

            // 1. 读取文件大小信息。
            using (FileStream stream = new FileStream(exeFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                stream.Seek(-4, SeekOrigin.End);
                byte[] bytes = null;

                using (BinaryReader reader = new BinaryReader(stream))
                {
                    // get file size from last 4 bytes in exe, make sure to use proper encoding
                    int fileSize = reader.ReadInt32();

                    // This guard keeps the backward seek inside the file. An executable with
                    // nothing appended usually fails it, so bytes stays null.
                    if (fileSize < stream.Length)
                    {
                        // seek back fileSize bytes from second to last byte in exe (the -4 takes
                        // us past the first set of bytes we just read and the -fileSize goes back
                        // to the beginning of the embedded exe.
                        stream.Seek(-(fileSize + 4), SeekOrigin.End);

                        // read the embedded exe into a byte array
                        bytes = new byte[fileSize];
                        stream.Read(bytes, 0, fileSize);
                    }

                    reader.Close();
                }

                stream.Close();

                // 2. 释放压缩文件。
                if (bytes != null)
                {
                    // FileMode.Create replaces any earlier PatchFile, so repeated calls leave only
                    // the latest extract.
                    using (FileStream outputStream = new FileStream(zipFile, FileMode.Create, FileAccess.ReadWrite))
                    {
                        outputStream.Write(bytes, 0, bytes.Length);
                        outputStream.Close();
                    }

                    result = true;
                }
                else
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// 从压缩包提取文件。
        /// </summary>
        /// <returns>true or false.</returns>
        internal static bool ExtractPatchXML()
        {
            // Extracts only entries whose names match the file filter "Patch.XML" into
            // PatchDataPath. The result is always true; any failure surfaces as an exception from
            // FastZip.
            bool result = false;
            FastZipEvents events = new FastZipEvents();
            events.CompletedFile = ZipCompletedFileHandler;
            FastZip fastZip = new FastZip(events);
            // With empty-directory creation off, only folders needed for matching files are
            // created.
            fastZip.CreateEmptyDirectories = false;
            fastZip.ExtractZip(PatchFile, PatchDataPath, "Patch.XML");
            result = true;
            return result;
        }

        /// <summary>
        /// 从压缩包提取文件。
        /// </summary>
        /// <param name="zipFile">压缩文件.</param>
        /// <param name="targetDir">目标路径.</param>
        /// <param name="fileFilter">文件过滤器.</param>
        /// <returns>true or false.</returns>
        internal static bool ExtractFile(string zipFile, string targetDir, string fileFilter)
        {
            bool result = false;
            FastZipEvents events = new FastZipEvents();
            events.CompletedFile = ZipCompletedFileHandler;
            FastZip fastZip = new FastZip(events);
            fastZip.CreateEmptyDirectories = true;
            // Overwrites existing files without asking (no confirm delegate), uses no directory
            // filter, and restores the entry timestamps, which is the final true argument.
            fastZip.ExtractZip(zipFile, targetDir, FastZip.Overwrite.Always, null, fileFilter, string.Empty, true);
            result = true;
            return result;
        }

        /// <summary>
        /// 从压缩包中提取目录.
        /// </summary>
        /// <param name="zipFile">压缩文件.</param>
        /// <param name="targetDir">目标路径.</param>
        /// <param name="folderFilter">目录过滤器.</param>
        /// <returns>true or false.</returns>
        internal static bool ExtractFolder(string zipFile, string targetDir, string folderFilter)
        {
            bool result = false;
            ZipFile zipObject = new ZipFile(zipFile);
            FastZipEvents events = new FastZipEvents();
            events.Progress = ZipProgressHandler;
            events.CompletedFile = ZipCompletedFileHandler;
            FastZip fastZip = new FastZip(events);
            fastZip.CreateEmptyDirectories = true;
            // Here the filter applies to folders, not files, so only entries under folders
            // matching folderFilter are extracted, overwriting existing files and keeping their
            // timestamps.
            fastZip.ExtractZip(zipFile, targetDir, FastZip.Overwrite.Always, null, null, folderFilter, true);
            zipObject.Close();
            result = true;
            return result;
        }

        /// <summary>
        /// 从压缩包中提取目录DeployServer.
        /// </summary>
        /// <returns>true or false.</returns>
        internal static bool ExtractDeplyServer()
        {
            bool result = false;
            FastZipEvents events = new FastZipEvents();
            events.Progress = ZipProgressHandler;
            events.CompletedFile = ZipCompletedFileHandler;
            FastZip fastZip = new FastZip(events);
            fastZip.CreateEmptyDirectories = false;
            // The third argument is FastZip's file-name filter, so entries are chosen by matching
            // their names against "DeployServer" rather than by their folder.
            fastZip.ExtractZip(PatchFile, PatchDataPath, "DeployServer");
            result = true;
            return result;
        }

        /// <summary>
        /// 提取升级说明文件。
        /// </summary>
        /// <returns>true or false.</returns>
        internal static bool ExtractPatchReadMe(string fileName)
        {
            bool result = false;
            FastZipEvents events = new FastZipEvents();
            events.CompletedFile = ZipCompletedFileHandler;
            FastZip fastZip = new FastZip(events);
            fastZip.CreateEmptyDirectories = false;
            // fileName is used as the file filter, so the caller passes the readme's name as
            // stored in the package.
            fastZip.ExtractZip(PatchFile, PatchDataPath, fileName);
            result = true;
            return result;
        }

        /// <summary>
        /// 提取压缩数据至TEMP目录。
        /// </summary>
        /// <returns>true or false.</returns>
        internal static bool ExtractPatchData()
        {
            bool result = false;
            FastZipEvents events = new FastZipEvents();
            events.Progress = ZipProgressHandler;
            events.CompletedFile = ZipCompletedFileHandler;
            FastZip fastZip = new FastZip(events);
            fastZip.CreateEmptyDirectories = true;
            // An empty filter extracts every entry, empty folders included.
            fastZip.ExtractZip(PatchFile, PatchDataPath, string.Empty);
            result = true;

            // 删除PatchData.TMP。
            File.Delete(PatchFile);

            return result;
        }

        /// <summary>
        /// Zip ProgressHandler.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Param ProgressEventArgs.</param>
        private static void ZipProgressHandler(object sender, ICSharpCode.SharpZipLib.Core.ProgressEventArgs e)
        {
            // Extraction runs on the caller's thread. Pumping the Windows Forms message queue
            // after each progress event keeps a form on that thread repainting and responding.
            Application.DoEvents();
        }

        /// <summary>
        /// Zip CompletedFile.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Param ScanEventArgs.</param>
        private static void ZipCompletedFileHandler(object sender, ScanEventArgs e)
        {
            // Same message pumping, run after each extracted file.
            Application.DoEvents();
        }

        /// <summary>
        /// 创建临时目录。
        /// </summary>
        internal static void CreateTempDirectior()
        {
            // GetRandomFileName returns a name such as "abcdefgh.ijk" that is unlikely to exist
            // already, so each run gets its own folder under the user temp path.
            TempPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            if (!Directory.Exists(TempPath))
            {
                Directory.CreateDirectory(TempPath);
            }

            if (!Directory.Exists(PatchDataPath))
            {
                Directory.CreateDirectory(PatchDataPath);
            }
        }

        /// <summary>
        /// 删除临时目录。
        /// </summary>
        internal static void DeleteTemp()
        {
            // When no temp folder has been made, TempPath is null and Directory.Exists(null)
            // returns false, so nothing is deleted.
            DeleteDirectory(TempPath);
        }

        /// <summary>
        /// 删除指定目录。
        /// </summary>
        /// <param name="dir">Directory.</param>
        internal static void DeleteDirectory(string dir)
        {
            // Best effort: any error, such as a file still locked, is swallowed and leaves the
            // folder in place without telling the caller.
            try
            {
                if (Directory.Exists(dir))
                {
                    new DirectoryInfo(dir).Delete(true);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 删除指定目录。
        /// </summary>
        /// <param name="dir">Directory.</param>
        /// <param name="isDeleteThis">Is delete this.</param>
        internal static void DeleteDirectory(string dir, bool isDeleteThis)
        {
            // With isDeleteThis true the folder itself is removed; with false it is emptied but
            // kept. Unlike the one-argument overload, errors here propagate, including a missing
            // folder.
            if (isDeleteThis)
            {
                new DirectoryInfo(dir).Delete(true);
            }
            else
            {
                // Get the subdirectories for the specified directory.
                string[] directories = Directory.GetDirectories(dir, "*.*", SearchOption.TopDirectoryOnly);
                foreach (string temp in directories)
                {
                    Directory.Delete(temp, true);
                }

                // Get the files in the directory and remove them.
                string[] files = Directory.GetFiles(dir, "*.*", SearchOption.TopDirectoryOnly);
                foreach (string temp in files)
                {
                    File.Delete(temp);
                }
            }
        }

        /// <summary>
        /// 日志。
        /// </summary>
        /// <param name="message">Log message.</param>
        internal static void Log(string message)
        {
            // Null or empty messages are ignored, each message becomes one line, and a failed
            // write is dropped silently so logging never stops the update.
            try
            {
                lock (_logSyncObject)
                {
                    if (!string.IsNullOrEmpty(message))
                    {
                        message = message + Environment.NewLine;
                        File.AppendAllText(LogFile, message);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 获取文件版本。
        /// </summary>
        /// <param name="verfile">Verfile.</param>
        /// <param name="typekey">Typekey.</param>
        /// <returns>Version entity.</returns>
        internal static VersionEntity GetVersion(string verfile, string typekey)
        {
            // Passing a null sysResourceId selects the TypekeyPatchVersions lookup in the
            // XmlDocument overload.
            return GetVersion(verfile, typekey, null);
        }

        /// <summary>
        /// 获取版本。
        /// </summary>
        /// <param name="xml">Version xml.</param>
        /// <param name="typekey">Typekey.</param>
        /// <returns>Version entity.</returns>
        internal static VersionEntity GetVersion(XmlDocument xml, string typekey)
        {
            return GetVersion(xml, typekey, null);
        }

        /// <summary>
        /// 获取文件版本。
        /// </summary>
        /// <param name="verfile">Verfile.</param>
        /// <param name="typekey">Typekey.</param>
        /// <param name="sysResourceId">系统资源ID。</param>
        /// <returns>Version entity.</returns>
        internal static VersionEntity GetVersion(string verfile, string typekey, string sysResourceId)
        {
            VersionEntity entity = null;

            // A missing file yields null. An existing file always yields a non-null entity, even
            // if none of its elements are found, and malformed XML throws from Load.
            if (File.Exists(verfile))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(verfile);
                entity = GetVersion(doc, typekey, sysResourceId);
            }

            return entity;
        }

        /// <summary>
        /// 获取版本。
        /// </summary>
        /// <param name="xml">Version xml.</param>
        /// <param name="typekey">Typekey.</param>
        /// <param name="sysResourceId">系统资源ID。</param>
        /// <returns>Version entity.</returns>
        internal static VersionEntity GetVersion(XmlDocument xml, string typekey, string sysResourceId)
        {
            VersionEntity entity = null;
            // Returns null only for a null document. Each field is filled only if its element
            // exists, so absent elements leave entity defaults in place.
            if (xml != null)
            {
                entity = new VersionEntity();
                XmlNamespaceManager manager = new XmlNamespaceManager(xml.NameTable);

                // if has namespace.
                if (!string.IsNullOrEmpty(xml.DocumentElement.NamespaceURI))
                {
                    manager.AddNamespace("ns", xml.DocumentElement.NamespaceURI);
                }

                string xpath = string.Empty;

                // 获取平台主分支版本。
                xpath = "/VersionObject/Version";
                XmlNode node = xml.SelectSingleNode(xpath, manager);
                if (node != null)
                {
                    // System.Version needs at least major.minor, so "2.0" parses but "2" or text
                    // with letters throws.
                    entity.Version = new Version(node.InnerText);
                }

                // 获取平台分支补丁版本。
                xpath = "/VersionObject/PatchVersion";
                node = xml.SelectSingleNode(xpath, manager);
                if (node != null)
                {
                    entity.DailyVersion = node.InnerText;
                }

                if (!string.IsNullOrEmpty(typekey))
                {
                    if (string.IsNullOrEmpty(sysResourceId))
                    {
                        xpath = "/VersionObject/TypekeyPatchVersions/TypekeyPatchVersion/TypeKey";
                        XmlNodeList nodes = xml.SelectNodes(xpath, manager);
                        // The comparison is ordinal and case-sensitive. If the same TypeKey
                        // appears more than once, the first one in document order wins, and its
                        // version is read from the sibling Version element through the parent
                        // node.
                        node = nodes.Cast<XmlNode>().FirstOrDefault(p => p.InnerText.Equals(typekey));
                        if (node != null)
                        {
                            entity.TypeKeyVersion = new TypekeyVersion(typekey, node.ParentNode["Version"].InnerText);
                        }
                    }
                    else
                    {
                        // With a sysResourceId, only SYS_QUERY and SYS_VALIDATE (any letter case)
                        // are looked up, each in its own Item list by the Id child. Any other
                        // typekey leaves TypeKeyVersion unset.
                        if (typekey.Equals("SYS_QUERY", StringComparison.OrdinalIgnoreCase))
                        {
                            xpath = "/VersionObject/SYS_QUERY/Item[Id='" + sysResourceId + "']";
                            node = xml.SelectSingleNode(xpath, manager);
                            if (node != null)
                            {
                                entity.TypeKeyVersion = new TypekeyVersion(typekey, node["Version"].InnerText);
                            }
                        }
                        else if (typekey.Equals("SYS_VALIDATE", StringComparison.OrdinalIgnoreCase))
                        {
                            xpath = "/VersionObject/SYS_VALIDATE/Item[Id='" + sysResourceId + "']";
                            node = xml.SelectSingleNode(xpath, manager);
                            if (node != null)
                            {
                                entity.TypeKeyVersion = new TypekeyVersion(typekey, node["Version"].InnerText);
                            }
                        }
                    }
                }

                // 获取平台架构版本。
                xpath = "/VersionObject/PFVersion";
                node = xml.SelectSingleNode(xpath, manager);
                if (node != null)
                {
                    // The platform version is stored as a TypekeyVersion with a null key, so it is
                    // kept apart from any TypeKey entry.
                    entity.PlatformVersion = new TypekeyVersion(null, node.InnerText);
                }

                // 提高升级建议版本
                xpath = "/VersionObject/PFAdviseVersion";
                node = xml.SelectSingleNode(xpath, manager);
                if (node != null)
                {
                    // Parsed as System.Version, so the same rule as the main version applies: at
                    // least two numeric parts.
                    entity.AdviseVersion = new Version(node.InnerText);
                }

                xpath = "/VersionObject/PFAdviseInfo";
                node = xml.SelectSingleNode(xpath, manager);
                if (node != null)
                {
                    entity.AdviseInfo = node.InnerText;
                }

                xpath = "/VersionObject/Product";
                node = xml.SelectSingleNode(xpath, manager);
                if (node != null)
                {
                    entity.Product = node.InnerText;
                }
            }

            return entity;
        }

        /// <summary>
        /// 获取资源文件版本。
        /// </summary>
        /// <param name="item">Client/Server/WebServer/DeployServer.</param>
        /// <param name="destPath">Patch path.</param>
        /// <param name="baseVersion">PatchXml base version.</param>
        /// <param name="sysResourceId">系统资源ID。</param>
        /// <param name="patchType">Patch type.</param>
        /// <param name="productType">E10Product type.</param>
        /// <returns>Version entity.</returns>
        internal static string GetResourceVersion(string item, string destPath, Version baseVersion, string sysResourceId, PatchTypeEnum patchType, string productType)
        {
            // Returns null unless the matching container file exists and holds the resource with a
            // Version attribute. SysQuery patches look in the query container under a client,
            // deploy-server or web-server folder; every other patch type looks only in the
            // server's validator container. Item names are compared in lower case.
            string version = null;
            string file = string.Empty;
            if (patchType == PatchTypeEnum.SysQuery)
            {
                if (item.ToLower() == "client" || item.ToLower() == "deployserver" || item.ToLower() == "webserver")
                {
                    file = Path.Combine(destPath, "Client");
                    if (item.ToLower() == "deployserver")
                    {
                        // For example, item "DeployServer" with productType "C" gives
                        // destPath\DeployServer\Shared\Customization\BusinessObjects\SYS_QUERY\QueryProjectContainer.dcxml.
                        file = Path.Combine(destPath, @"DeployServer\Shared");
                    }
                    else if (item.ToLower() == "webserver")
                    {
                        file = Path.Combine(destPath, @"WebServer\bin");
                    }

                    if (productType == "B")
                    {
                        file = Path.Combine(file, @"BusinessObjects\SYS_QUERY\QueryProjectContainer.dcxml");
                    }
                    else if (productType == "C")
                    {
                        file = Path.Combine(file, @"Customization\BusinessObjects\SYS_QUERY\QueryProjectContainer.dcxml");
                    }
                    else if (productType == "I")
                    {
                        file = Path.Combine(file, @"Industry\BusinessObjects\SYS_QUERY\QueryProjectContainer.dcxml");
                    }

                    if (File.Exists(file))
                    {
                        XmlDocument document = new XmlDocument();
                        document.Load(file);

                        // 获取第二个版本。
                        XmlNamespaceManager manager = new XmlNamespaceManager(document.NameTable);
                        // Unlike GetVersion, this query uses the ns prefix, so the container's
                        // elements are matched in the document's default namespace.
                        manager.AddNamespace("ns", document.DocumentElement.NamespaceURI);

                        // 先检查Id属性，Id位列表格的主键。
                        XmlNode node = document.SelectSingleNode("//ns:QueryProjects/*[Id='" + sysResourceId + "']|//ns:QueryProjects/*[@Oid='" + sysResourceId + "']", manager);
                        if (node != null && node.Attributes["Version"] != null)
                        {
                            version = node.Attributes["Version"].Value;
                        }
                    }
                }
            }
            else
            {
                if (item.ToLower() == "server")
                {
                    file = Path.Combine(destPath, "Server");
                    // From base version 2 onward the server's business objects sit under
                    // Server\Application, otherwise directly under Server. For base 1.x and
                    // productType "B" this gives
                    // destPath\Server\BusinessObjects\SYS_VALIDATE\ValidatorSnippetContainer.dcxml.
                    if (baseVersion.Major >= 2)
                    {
                        file = Path.Combine(destPath, @"Server\Application");
                    }

                    if (productType == "B")
                    {
                        file = Path.Combine(file, @"BusinessObjects\SYS_VALIDATE\ValidatorSnippetContainer.dcxml");
                    }
                    else if (productType == "C")
                    {
                        file = Path.Combine(file, @"Customization\BusinessObjects\SYS_VALIDATE\ValidatorSnippetContainer.dcxml");
                    }
                    else if (productType == "I")
                    {
                        file = Path.Combine(file, @"Industry\BusinessObjects\SYS_VALIDATE\ValidatorSnippetContainer.dcxml");
                    }

                    if (File.Exists(file))
                    {
                        XmlDocument document = new XmlDocument();
                        document.Load(file);

                        // 获取第二个版本。
                        XmlNamespaceManager manager = new XmlNamespaceManager(document.NameTable);
                        manager.AddNamespace("ns", document.DocumentElement.NamespaceURI);

                        // 先检查Id属性，Id位列表格的主键。
                        XmlNode node = document.SelectSingleNode("//ns:ValidatorSnippets/*[Id='" + sysResourceId + "']|//ns:ValidatorSnippets/*[@Oid='" + sysResourceId + "']", manager);
                        if (node != null && node.Attributes["Version"] != null)
                        {
                            version = node.Attributes["Version"].Value;
                        }
                    }
                }
            }

            return version;
        }

        /// <summary>
        /// 创建本校目录（测试只用）。
        /// </summary>
        internal static void CreateTest()
        {
            // Sets TempPath to a fixed folder instead of a random one and fills PatchFile from a
            // fixed zip, so the extraction methods can run without PickupPatch.
            TempPath = @"D:\TEMP\Update";
            if (!Directory.Exists(TempPath))
            {
                Directory.CreateDirectory(TempPath);
            }

            if (!Directory.Exists(PatchDataPath))
            {
                Directory.CreateDirectory(PatchDataPath);
            }

            // The overwrite flag lets this be called again without failing on an existing
            // PatchFile.
            File.Copy(@"D:\TEMP\Patch\package.zip", PatchFile, true);
        }

        /// <summary>
        /// 启动一个进程。
        /// </summary>
        /// <param name="processFile">Process file.</param>
        /// <param name="arguments">Param arguments.</param>
        /// <param name="milliseconds">Start miliseconds.</param>
        /// <returns>true or false.</returns>
        public static bool StartProcess(string processFile, string arguments, int milliseconds)
        {
            // Same as the four-argument overload, with no console window created.
            return StartProcess(processFile, arguments, milliseconds, false);
        }

        /// <summary>
        /// 启动一个进程。
        /// </summary>
        /// <param name="processFile">Process file.</param>
        /// <param name="arguments">Param arguments.</param>
        /// <param name="milliseconds">Start miliseconds.</param>
        /// <param name="createWindows">Is create windows.</param>
        /// <returns>true or false.</returns>
        public static bool StartProcess(string processFile, string arguments, int milliseconds, bool createWindows)
        {
            // The return value is what Process.Start reported, not whether the process exited or
            // succeeded. milliseconds > 0 waits up to that long, < 0 waits until exit, and 0
            // returns immediately.
            bool result = false;
            Process process = new System.Diagnostics.Process();
            process.StartInfo.FileName = processFile;
            process.StartInfo.Arguments = arguments;
            process.StartInfo.CreateNoWindow = !createWindows;
            // With UseShellExecute false, processFile must be an executable and CreateNoWindow
            // takes effect; documents or URLs cannot be opened this way.
            process.StartInfo.UseShellExecute = false;
            result = process.Start();
            if (milliseconds > 0)
            {
                // param millisecond, return true if the process terminated, false if timed out.
                process.WaitForExit(milliseconds);
            }
            else if (milliseconds < 0)
            {
                // indefinitely.
                process.WaitForExit();
            }

            // Dispose only releases this process handle; a process that is still running keeps
            // running.
            process.Dispose();
            return result;
        }

        /// <summary>
        /// 判断进程是否存在。
        /// </summary>
        /// <param name="processFile">Process file.</param>
        /// <returns>true or false.</returns>
        public static bool ExistProcess(string processFile)
        {
            // Compares each process's full main-module path, ignoring case, and stops at the first
            // match.
            bool result = false;
            Process process = null;
            Process[] processes = Process.GetProcesses();
            foreach (Process item in processes)
            {
                try
                {
                    // Reading MainModule throws for processes this one may not inspect, such as
                    // system processes. The catch skips those, so such processes are never
                    // reported as matches.
                    if (item.MainModule != null && item.MainModule.FileName.Equals(processFile, StringComparison.OrdinalIgnoreCase))
                    {
                        process = item;
                        break;
                    }
                }
                catch
                {
                }
            }

            result = process != null;
            return result;
        }

        /// <summary>
        /// 获取指定路径下运行的程序。
        /// </summary>
        /// <param name="dir">Directory.</param>
        /// <returns>Process file or service name.</returns>
        public static string[] GetProcessInPath(string dir)
        {
            // The trailing separator stops sibling folders from matching: for dir "D:\App", a
            // process in "D:\App2\" gives "d:\app2\", which does not start with "d:\app\".
            if (!dir.EndsWith(@"\"))
            {
                dir = dir + @"\";
            }

            string[] result = null;
            Process[] processes = Process.GetProcesses();
            List<string> list = new List<string>();
            foreach (Process process in processes)
            {
                try
                {
                    // Both sides are lower-cased and the comparison also ignores case, so letter
                    // case never matters. Processes whose module cannot be read throw and are
                    // skipped by the catch below.
                    string mainModuleDir = Path.GetDirectoryName(process.MainModule.FileName).ToLower() + @"\";
                    if (process.MainModule != null && mainModuleDir.StartsWith(dir.ToLower(), StringComparison.OrdinalIgnoreCase))
                    {
                        bool isWindowsService = false;
                        // WMI returns every service hosted by this process ID; a shared host
                        // process can return several.
                        string wql = string.Format("SELECT * FROM Win32_Service WHERE ProcessId='{0}'", process.Id);
                        ManagementObjectSearcher searcher = new ManagementObjectSearcher(wql);
                        ManagementObjectCollection collection = searcher.Get();
                        if (collection.Count > 0)
                        {
                            foreach (ManagementObject service in collection)
                            {
                                string pathName = service["PathName"].ToString();
                                // PathName may be quoted; quotes and trailing spaces are removed
                                // before its folder is taken.
                                pathName = pathName.TrimEnd(' ').Replace("\"", string.Empty);
                                mainModuleDir = Path.GetDirectoryName(pathName).ToLower() + @"\";
                                if (mainModuleDir.StartsWith(dir.ToLower(), StringComparison.OrdinalIgnoreCase))
                                {
                                    isWindowsService = true;
                                    // A service under dir is reported once as "Name(Caption)" only
                                    // if it is not stopped. Even a stopped one marks the process
                                    // as a service, so the process is not listed again as a plain
                                    // program.
                                    if (!service["State"].ToString().Equals("Stopped"))
                                    {
                                        list.Add(string.Format("{0}({1})", service["Name"], service["Caption"]));
                                        break;
                                    }
                                }
                            }
                        }

                        collection.Dispose();
                        searcher.Dispose();

                        // A process whose services all live outside dir, or that hosts none, is
                        // listed as a plain program: by window title when it has one, otherwise by
                        // its full module path.
                        if (!isWindowsService)
                        {
                            // 仅在升级Mars客户端时MARS启动器不要出现提示。
                            if (IsMarsCall)
                            {
                                // With IsMarsCall set, this one client executable, matched by
                                // exact and case-sensitive file name, is left out of the list.
                                if (Path.GetFileName(process.MainModule.FileName) == "Zentelix.Mars.AccountSet.Client.exe")
                                {
                                    continue;
                                }
                            }

                            if (string.IsNullOrEmpty(process.MainWindowTitle))
                            {
                                list.Add(process.MainModule.FileName);
                            }
                            else
                            {
                                list.Add(process.MainWindowTitle);
                            }
                        }
                    }
                }
                catch
                {
                }
            }

            // Always an array, empty when nothing under dir is running, never null.
            result = list.ToArray();
            return result;
        }

        /// <summary>
        /// 停止服务。
        /// </summary>
        /// <param name="serviceName">Service name.</param>
        public static bool StopWinService(string serviceName)
        {
            // A service that does not exist counts as stopped and returns true. A stop already
            // pending also returns true without waiting. A running service that reports CanStop
            // false returns false.
            bool result = false;
            bool isExeistService = false;
            ServiceController[] controllers = ServiceController.GetServices();
            foreach (ServiceController controller in controllers)
            {
                if (controller.ServiceName.Equals(serviceName, StringComparison.OrdinalIgnoreCase))
                {
                    isExeistService = true;

                    if (controller.Status == ServiceControllerStatus.Stopped || controller.Status == ServiceControllerStatus.StopPending)
                    {
                        result = true;
                    }
                    else if (controller.CanStop)
                    {
                        controller.Stop();
                        // WaitForStatus has no timeout here, so this blocks until the service
                        // actually reaches Stopped.
                        controller.WaitForStatus(ServiceControllerStatus.Stopped);
                        result = true;
                    }

                    break;
                }
            }

            if (!isExeistService)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// 启动服务。
        /// </summary>
        /// <param name="serviceName">Service name.</param>
        public static bool StartWinService(string serviceName)
        {
            // A missing service returns true, a running or starting service returns true at once,
            // and any other state is started and awaited without a timeout. A Start failure, for
            // example on a disabled service, throws to the caller.
            bool result = false;
            bool isExeistService = false;
            ServiceController[] controllers = ServiceController.GetServices();
            foreach (ServiceController controller in controllers)
            {
                if (controller.ServiceName.Equals(serviceName, StringComparison.OrdinalIgnoreCase))
                {
                    isExeistService = true;

                    if (controller.Status == ServiceControllerStatus.Running || controller.Status == ServiceControllerStatus.StartPending)
                    {
                        result = true;
                    }
                    else
                    {
                        controller.Start();
                        controller.WaitForStatus(ServiceControllerStatus.Running);
                        result = true;
                    }

                    break;
                }
            }

            if (!isExeistService)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// 执行自定义动作。
        /// </summary>
        /// <param name="sourcePath">Source path.</param>
        /// <param name="destPath">Destination path.</param>
        /// <param name="action">Action action.</param>
        /// <returns>true or false.</returns>
        public static bool ExecuteAction(string sourcePath, string destPath, ActionEntity action)
        {
            bool result = false;
            // Placeholder replacement is case-sensitive. With Command "[installdir]\tool.exe" and
            // destPath "D:\Dest", the command becomes "D:\Dest\tool.exe".
            string command = action.Command.Replace("[sourcedir]", sourcePath).Replace("[installdir]", destPath);
            string arg = action.Argument.Replace("[sourcedir]", sourcePath).Replace("[installdir]", destPath);

            // 启动一个程序。
            try
            {
                // A command beginning with one of the two service tags treats Argument, after
                // placeholder replacement, as the service name, and Delay is not used.
                if (command.StartsWith("[startwinservice]"))
                {
                    result = StartWinService(arg);
                }
                else if (command.StartsWith("[stopwinservice]"))
                {
                    result = StopWinService(arg);
                }
                else
                {
                    // Delay is in seconds: 5 becomes 5000 ms, 0 means no wait, and the ReadConfig
                    // default of -1 becomes -1000, which waits until the program exits. The window
                    // is created for the launched program.
                    result = StartProcess(command, arg, action.Delay * 1000, true);
                }
            }
            catch
            {
                // Any failure from the service helpers or the process start is replaced by one
                // exception that carries the action's Name.
                throw new Exception(string.Format("执行自定义动作 {0} 失败。", action.Name));
            }

            return result;
        }

        /// <summary>
        /// 读取注册表。
        /// </summary>
        /// <param name="name">Name.</param>
        public static string ReadRegistry(string name)
        {
            string value = string.Empty;
            try
            {
                // Reads from a fixed subkey under HKEY_LOCAL_MACHINE\Software. A missing key or
                // value throws inside the try, so the caller gets an empty string.
                RegistryKey registryCurrentKey = Registry.LocalMachine.OpenSubKey(@"Software\ZenteLix\E10Update");
                value = registryCurrentKey.GetValue(name).ToString();
            }
            catch
            {
            }

            return value;
        }

        /// <summary>
        /// 写注册表。
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="value">Vaue.</param>
        public static void WriteRegistry(string name, string value)
        {
            try
            {
                // Opens Software for writing and creates the fixed subkey if needed. This needs
                // write access to HKEY_LOCAL_MACHINE, and any failure is swallowed with no sign to
                // the caller.
                using (RegistryKey softwareKey = Registry.LocalMachine.OpenSubKey("Software", true))
                using (RegistryKey registryCurrentKey = softwareKey.CreateSubKey(@"ZenteLix\E10Update"))
                {
                    // SetValue with a string stores a REG_SZ value, which ReadRegistry returns
                    // through ToString.
                    registryCurrentKey.SetValue(name, value);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 获取多语言资源字符串。
        /// </summary>
        /// <param name="resxId">Resx Id.</param>
        /// <returns>资源值.</returns>
        public static string GetMuitLanguage(string resxId)
        {
            // Only zh-CN and zh-TW are handled, each with its own resource base name. Every other
            // UI culture returns an empty string, and GetString returns null for an id missing
            // from the resources.
            string resxValue = "";
            ResourceManager rm;
            if (System.Globalization.CultureInfo.CurrentUICulture.ToString().ToLower() == "zh-cn")
            {
                rm = new ResourceManager("UpdatePatch.Properties.Resources", Assembly.GetExecutingAssembly());
                resxValue = rm.GetString(resxId);
            }
            else if (System.Globalization.CultureInfo.CurrentUICulture.ToString().ToLower() == "zh-tw")
            {
                rm = new ResourceManager("UpdatePatch.Properties.Resources.zhCHT", Assembly.GetExecutingAssembly());
                resxValue = rm.GetString(resxId);
            }

            return resxValue;
        }

        /// <summary>
        /// 获取最新的应用服务器目录。
        /// </summary>
        /// <param name="serverDir">Server Dir.</param>
        /// <returns>string.</returns>
        public static string GetLasterApplicationServerDir(string serverDir)
        {
            string serviceDir = string.Empty;
            // Throws if serverDir does not exist. Only top-level folders named "Application-"
            // followed by a suffix are considered.
            string[] directories = Directory.GetDirectories(serverDir, "Application-*", SearchOption.TopDirectoryOnly);
            int val = -1;
            // When no numbered folder exists, plain "Application" is the candidate.
            serviceDir = Path.Combine(serverDir, "Application");
            foreach (string d in directories)
            {
                // The suffix is compared as an integer, so Application-12 beats Application-3,
                // which a string comparison would not. A non-numeric suffix makes Convert.ToInt32
                // throw.
                string appVersion = Path.GetFileName(d).Substring("Application-".Length);
                if (Convert.ToInt32(appVersion) > val)
                {
                    serviceDir = d;
                    val = Convert.ToInt32(appVersion);
                }
            }

            // 确认存在HotSwapLatest.Xml。
            if (!string.IsNullOrEmpty(serviceDir))
            {
                // The chosen folder counts only if it holds HotSwapLatest.xml. Otherwise an empty
                // string is returned; no other candidate is tried.
                if (!File.Exists(Path.Combine(serviceDir, "HotSwapLatest.xml")))
                {
                    serviceDir = string.Empty;
                }
            }

            return serviceDir;
        }

        /// <summary>
        /// 获取最新的热更新路径。
        /// </summary>
        /// <param name="serverDir">Server Dir.</param>
        /// <returns>String.</returns>
        public static string GetLasterHotSwapDir(string serverDir)
        {
            string hotswapDir = string.Empty;
            // Reads serverDir\Update\HotSwapVersion.Xml. Its root element's Directory attribute
            // names a folder relative to that Update folder.
            string xmlFile = Path.Combine(serverDir, "Update\\HotSwapVersion.Xml");
            if (File.Exists(xmlFile))
            {
                XmlDocument xml = new XmlDocument();
                xml.Load(xmlFile);
                if (xml.DocumentElement.Attributes["Directory"] != null)
                {
                    // Path.Combine returns the attribute value unchanged if it is already an
                    // absolute path.
                    hotswapDir = Path.Combine(Path.GetDirectoryName(xmlFile), xml.DocumentElement.Attributes["Directory"].Value);
                }
            }

            return hotswapDir;
        }

        /// <summary>
        /// 创建热更新目录。（目录格式：V2.00.20511_20160530130059）。
        /// </summary>
        /// <param name="serverDir">Server Dir.</param>
        /// <param name="patchVersion">PatchXml version.</param>
        /// <returns>String.</returns>
        public static string CreateLasterHotSwapDir(string serverDir, string patchVersion)
        {
            // Gives serverDir\Update\<patchVersion>_<local time as yyyyMMddHHmmss>, 14 digits
            // after the underscore. Two calls in the same second with the same version return the
            // same existing folder.
            string hotswapDir = Path.Combine(serverDir, "Update");
            hotswapDir = Path.Combine(hotswapDir, string.Format("{0}_{1:yyyyMMddHHmmss}", patchVersion, DateTime.Now));
            if (!Directory.Exists(hotswapDir))
            {
                Directory.CreateDirectory(hotswapDir);
            }

            return hotswapDir;
        }

        /// <summary>
        /// 查询进程相关的服务.
        /// </summary>
        public static void TestProcess()
        {
            // Diagnostic only: for each process that hosts services, it writes each service's
            // process ID, name and binary path to debug output. Errors for a single process are
            // ignored.
            Process[] processes = Process.GetProcesses();
            foreach (Process item in processes)
            {
                try
                {
                    string wql = string.Format("SELECT * FROM Win32_Service WHERE ProcessId='{0}'", item.Id);
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher(wql);
                    ManagementObjectCollection collection = searcher.Get();
                    if (collection.Count > 0)
                    {
                        foreach (ManagementObject service in collection)
                        {
                            uint processId = (uint)service["ProcessId"];
                            Process process = Process.GetProcessById((int)processId);

                            // Debug.WriteLine is conditional on the DEBUG symbol, so release
                            // builds write nothing here.
                            Debug.WriteLine(string.Format("{0},{1},{2}", service["ProcessId"], service["Name"], service["PathName"]));
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 列出所有服务的名称与路径.
        /// </summary>
        public static void TestService()
        {
            // Lists the name and binary path of every Win32_Service instance through WMI, writing
            // to debug output only.
            string className = "Win32_service";
            using (ManagementClass managementClass = new ManagementClass(className))
            {
                using (ManagementObjectCollection instances = managementClass.GetInstances())
                {
                    foreach (ManagementObject mo in instances)
                    {
                        Debug.WriteLine(mo["Name"]);
                        Debug.WriteLine(mo["PathName"]);
                    }
                }
            }
        }

        /// <summary>
        /// Two files count as the same when their MD5 digests match, so only content is compared,
        /// not names or timestamps. A missing or unreadable file throws.
        /// </summary>
        public static bool IsSameFile(string file1, string file2)
        {
            bool result = false;

            string FileMD51 = string.Empty;
            string FileMD52 = string.Empty;
            
            using (FileStream fs = new FileStream(file1, FileMode.Open, FileAccess.Read))
            {
                FileMD51 = GetFingerprint(fs);
                fs.Close();
            }

            using (FileStream fs = new FileStream(file2, FileMode.Open, FileAccess.Read))
            {
                FileMD52 = GetFingerprint(fs);
                fs.Close();
            }

            result = FileMD51.Equals(FileMD52);

            return result;
        }

        /// <summary>
        /// Hashes the stream from its current position to the end and returns the digest as
        /// hyphen-separated upper-case hex from BitConverter.
        /// </summary>
        private static string GetFingerprint(Stream encryptStream)
        {
            if (encryptStream == null) throw new ArgumentNullException("encryptStream");

            var alg = new System.Security.Cryptography.MD5CryptoServiceProvider();

            string result = BitConverter.ToString(alg.ComputeHash(encryptStream));

            return result;
        }

        public static Version GetFileVersion(string file)
        {
            Version version = null;

            // Checked in order: .repx, then .dll or .exe, then any name ending in "xml" without a
            // dot. That last check catches both .xml and .dcxml. Any other extension returns null.
            if (file.EndsWith(".repx", StringComparison.OrdinalIgnoreCase))
            {
                // RepX档案取得版本为档案中的 FileVersion 行.
                version = GetRepxVersion(file);
            }
            else if (file.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) || file.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
            {
                version = GetDllVersion(file);
            }
            else if (file.EndsWith("xml", StringComparison.OrdinalIgnoreCase))
            {
                version = GetDcxmlVersion(file);
            }
            else
            {
                // 其他档案暂不处理.
                version = null;
            }

            return version;
        }

        /// <summary>
        /// The version comes from the root element's FileVersion attribute; without that attribute
        /// the result is null. A file that is not XML throws from Load.
        /// </summary>
        private static Version GetDcxmlVersion(string file)
        {
            Version result = null;
            XmlDocument xml = new XmlDocument();
            xml.Load(file);
            XmlAttribute attribute = null;
            attribute = xml.DocumentElement.Attributes["FileVersion"];
            if (attribute != null)
            {
                result = new Version(attribute.Value);
            }
            else
            {
                result = null;
            }

            return result;
        }

        private static Version GetRepxVersion(string file)
        {
            Version version = null;
            string content = File.ReadAllText(file);
            System.Text.RegularExpressions.Match match = null;
            string pattern = @"^///<REPX>(.*?)</REPX>(\s*?)$";
            match = System.Text.RegularExpressions.Regex.Match(content, pattern.Replace("REPX", "FileVersion"), System.Text.RegularExpressions.RegexOptions.Multiline);
            if (match.Success)
            {
                version = new Version(match.Groups[1].Value);
            }
            else
            {
                version = null;
            }

            return version;
        }

        /// <summary>
        /// FileVersionInfo.FileVersion is null for a file with no version resource, and may hold
        /// extra text. Both cases make the Version constructor throw.
        /// </summary>
        private static Version GetDllVersion(string file)
        {
            Version version = null;
            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(file);
            version = new Version(fileVersionInfo.FileVersion);

            return version;
        }

        /// <summary>
        /// 获取资源的Version.xml档案，依据client|Server的版本取得实际第二版本位置.
        /// </summary>
        /// <param name="item">Client | Server | DeployServer.</param>
        /// <param name="destPath">Dest path.</param>
        /// <param name="patchBaseVer">PatchXml base version.</param>
        /// <returns>Version file xml.</returns>
        internal static string GetVersionFile(string item, string destPath, Version patchBaseVer)
        {
            // Defaults to destPath\Version.xml. From base version 2 onward, a server uses the
            // Version.xml in its newest Application folder found by GetLasterApplicationServerDir,
            // and a deploy server uses Shared\Version.xml.
            string result = string.Empty;
            result = Path.Combine(destPath, "Version.xml");
            if (patchBaseVer.Major >= 2)
            {
                if (item.ToLower().Equals("server"))
                {
                    string serviceDir = Utilities.GetLasterApplicationServerDir(destPath);
                    // When no Application folder qualifies, the server keeps the default
                    // destPath\Version.xml.
                    if (!string.IsNullOrEmpty(serviceDir))
                    {
                        result = Path.Combine(serviceDir, "Version.xml");
                    }
                }
                else if (item.ToLower().Equals("deployserver"))
                {
                    result = Path.Combine(Path.Combine(destPath, "Shared"), "Version.xml");
                }
            }

            return result;
        }

        /// <summary>
        /// 获取文本中特定语法段代码。
        /// 按三個'/',用來表達該行是用來表達語法標籤的文本,使用'/'字符來區分每一個標籤子元素,例如"///VALUE/zh-CN/zh-TW/en-US/ja-JP".
        /// 第一个标签元素默认为值,依次类推.
        /// </summary>
        /// <param name="text">Text.</param>
        /// <param name="language">Language.</param>
        /// <returns>Return value.</returns>
        internal static string GetLanguageString(string text, string language)
        {
            // Returns an empty string when either argument is empty or the language tag is absent.
            // With text "///en-US/Open/fr-FR/Ouvrir" and language "EN-us", the pairs are
            // en-US→Open and fr-FR→Ouvrir, and the case-insensitive lookup returns "Open".
            string ret = string.Empty;
            if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(language))
            {
                System.Collections.Hashtable language_table = new System.Collections.Hashtable(
                System.Collections.CaseInsensitiveHashCodeProvider.Default,
                System.Collections.CaseInsensitiveComparer.Default);

                // The leading slashes of a text such as "///VALUE/zh-CN/..." are dropped, so
                // pairing starts at the first tag.
                string[] arr = text.TrimStart('/').Split('/');
                for (int i = 0; i < arr.Length; i++)
                {
                    // Tokens are taken in pairs, key then value, by stepping i twice per pass.
                    // Each key may appear only once, because Hashtable.Add throws on a repeated
                    // key.
                    language_table.Add(arr[i], arr[i + 1]);
                    i++;
                }

                if (language_table.ContainsKey(language))
                {
                    ret = (string)language_table[language];
                }
            }

            return ret;
        }
    }
}
