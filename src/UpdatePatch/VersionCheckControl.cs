/*
 * A wizard page that lists each patch item with a destination folder, checks the license center
 * address and each folder's installed Version.xml against the patch, and can move user ProgramInfo
 * entries into separate files. LoadData builds one table row per entry of _updateInfo.PatchItems,
 * reusing row controls cached in _dictSets. validButton_Click runs ValidLicense, looks for
 * license.xml and calls ValidItem for each shown row, and only a full pass enables Next. ValidItem
 * hands version rules to CheckVersion, which picks one rule per patch type. SaveData writes the
 * shown rows back to _updateInfo and to the registry. A cached row counts as current only while
 * its Label sits in itemsTableLayoutPanel, and every loop over _dictSets tests that.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using System.Xml;
using PatchPackage;
using System.Threading;
using System.Drawing;
using System.Xml.Linq;
using System.ServiceModel;
using System.Text;

namespace UpdatePatch
{
    public class VersionCheckControl : BaseControl
    {
        /// <summary>
        /// Row controls keyed by patch item name, matched without regard to case. Entries are never
        /// removed, so a row dropped from PatchItems stays cached but leaves the table. Typed paths
        /// therefore survive reloads.
        /// </summary>
        Dictionary<string, CheckSet> _dictSets = new Dictionary<string, CheckSet>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Set after the first LoadData so the license address is read from the registry once;
        /// later reloads keep whatever the user typed.
        /// </summary>
        bool _isReadLicense = false;

        private System.ComponentModel.IContainer components = null;

        public VersionCheckControl()
        {
            InitializeComponent();
            // tipErrorProvider carries a permanent hint icon next to the license box. ClearError
            // only clears errorProvider, so this hint stays after every validation.
            this.tipErrorProvider.Icon = Properties.Resources.eventlogInfo;
            this.tipErrorProvider.SetIconAlignment(this.licenseUriTextBox, ErrorIconAlignment.MiddleLeft);
            this.tipErrorProvider.SetError(licenseUriTextBox, Language.GetString("VersionCheckControl_ControlCenter_Tip"));
        }

        /// <summary>
        /// Rebuilds the item table in a fixed order: refresh texts, clear marks, fill the license
        /// box once, detach old rows, reset the row layout, then attach one row per patch item
        /// starting at row 1.
        /// </summary>
        public override void LoadData()
        {
            SetLanguage();

            ClearError();

            if (!_isReadLicense)
            {
                // When the registry has no value, a localized tip string is put in the box as real
                // text, so the empty check in validButton_Click does not see it as empty.
                licenseUriTextBox.Text = Utilities.ReadRegistry("LicenseUri");
                if (string.IsNullOrEmpty(licenseUriTextBox.Text))
                {
                    licenseUriTextBox.Text = Language.GetString("VersionCheckControl_Text_Tip");
                }

                _isReadLicense = true;
            }

            // Old rows are detached here, not disposed, because the controls stay in _dictSets for
            // reuse. ClearError above runs while they are still attached, so their check images
            // are reset first.
            foreach (CheckSet item in _dictSets.Values)
            {
                if (this.itemsTableLayoutPanel.Controls.Contains(item.Label))
                {
                    this.itemsTableLayoutPanel.Controls.Remove(item.Label);
                    this.itemsTableLayoutPanel.Controls.Remove(item.DestPath);
                    this.itemsTableLayoutPanel.Controls.Remove(item.SelectPathButton);
                    this.itemsTableLayoutPanel.Controls.Remove(item.CheckPicture);
                }
            }

            // RowCount is set to 1 and then raised; the height is 30 pixels per row. Example: 3
            // patch items give RowCount 4 and Height 120.
            this.itemsTableLayoutPanel.RowCount = 1;
            this.itemsTableLayoutPanel.RowCount = 1 + _updateInfo.PatchItems.Count;
            this.itemsTableLayoutPanel.Height = this.itemsTableLayoutPanel.RowCount * 30;
            // Row styles are rebuilt from scratch: this one is for the header row, and the loop
            // adds one 30-pixel style per item.
            this.itemsTableLayoutPanel.RowStyles.Clear();
            this.itemsTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30));
            // Row 0 holds the designer's header labels (item, folder, result), so item rows start
            // at 1.
            int rowIndex = 1;
            foreach (KeyValuePair<string, PatchItem> item in _updateInfo.PatchItems)
            {

                Label label = null;
                TextBox textBoxValue = null;
                Button button = null;
                PictureBox checkPictureBox = null;
                // A cached row keeps its controls and the path text the user already entered.
                if (_dictSets.ContainsKey(item.Key))
                {
                    label = _dictSets[item.Key].Label;
                    textBoxValue = _dictSets[item.Key].DestPath;
                    button = _dictSets[item.Key].SelectPathButton;
                    checkPictureBox = _dictSets[item.Key].CheckPicture;
                }
                else
                {
                    label = new Label();
                    label.Text = item.Key;
                    label.Anchor = AnchorStyles.Left;
                    label.AutoSize = true;


                    textBoxValue = new TextBox();
                    textBoxValue.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                    // A new row's path is prefilled from the registry value named after the item,
                    // the same key SaveData writes.
                    textBoxValue.Text = Utilities.ReadRegistry(item.Key);



                    button = new Button();
                    // The browse button keeps its row's text box in Tag, which is how btn_Click
                    // knows which box to fill.
                    button.Tag = textBoxValue;
                    button.Text = "...";
                    button.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                    button.Click += new EventHandler(btn_Click);

                    checkPictureBox = new PictureBox();
                    checkPictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
                    checkPictureBox.Anchor = AnchorStyles.None;

                    CheckSet cs = new CheckSet();
                    cs.Label = label;
                    cs.DestPath = textBoxValue;
                    cs.SelectPathButton = button;
                    cs.UpdateItem = item.Key;
                    cs.CheckPicture = checkPictureBox;

                    _dictSets.Add(cs.UpdateItem, cs);
                }



                // Columns are 0 label, 1 folder path, 2 browse button and 3 check image, matching
                // the designer's header labels and column widths.
                this.itemsTableLayoutPanel.Controls.Add(label);
                this.itemsTableLayoutPanel.SetRow(label, rowIndex);
                this.itemsTableLayoutPanel.SetColumn(label, 0);

                this.itemsTableLayoutPanel.Controls.Add(textBoxValue);
                this.itemsTableLayoutPanel.SetRow(textBoxValue, rowIndex);
                this.itemsTableLayoutPanel.SetColumn(textBoxValue, 1);

                this.itemsTableLayoutPanel.Controls.Add(button);
                this.itemsTableLayoutPanel.SetRow(button, rowIndex);
                this.itemsTableLayoutPanel.SetColumn(button, 2);

                this.itemsTableLayoutPanel.Controls.Add(checkPictureBox);
                this.itemsTableLayoutPanel.SetRow(checkPictureBox, rowIndex);
                this.itemsTableLayoutPanel.SetColumn(checkPictureBox, 3);

                this.itemsTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30));

                rowIndex++;
            }


            // For an IsSrms patch the check button is hidden and Next is enabled directly, so
            // validation is not required on this page.
            if (_patchInfo.IsSrms)
            {
                this.validButton.Visible = false;
                this._nextButton.Visible = true;
                this._nextButton.Enabled = true;
            }
        }
        /// <summary>
        /// Rebuilds _updateInfo.PatchItems only from rows currently shown, so cached rows no longer
        /// in the table are dropped. Each path is also stored in the registry under its item name,
        /// and LoadData reads it back from there for new rows.
        /// </summary>
        public override void SaveData()
        {
            this._updateInfo.LicenseUri = licenseUriTextBox.Text;
            this._updateInfo.PatchItems.Clear();
            foreach (CheckSet item in _dictSets.Values)
            {
                if (this.itemsTableLayoutPanel.Controls.Contains(item.Label))
                {
                    PatchItem pi = new PatchItem();
                    pi.Item = item.UpdateItem;
                    pi.DestinationPath = item.DestPath.Text;
                    this._updateInfo.PatchItems.Add(item.UpdateItem, pi);
                    Utilities.WriteRegistry(pi.Item, pi.DestinationPath);
                }
            }


            // The license address is saved as typed. After a check it carries the trailing slash
            // that validButton_Click adds.
            Utilities.WriteRegistry("LicenseUri", licenseUriTextBox.Text);
        }

        /// <summary>
        /// Next starts disabled and is enabled by a passing check or by the IsSrms branch of
        /// LoadData. The finish button is labelled as cancel here.
        /// </summary>
        public override void SetControlState()
        {
            this._previousButton.Text = Language.Laststep;
            this._previousButton.Enabled = true;
            this._previousButton.Visible = true;


            this._nextButton.Text = Language.UpdateStarted;
            _nextButton.Enabled = false;
            this._nextButton.Visible = true;


            this._finishButton.Text = Language.Cancel;
            this._finishButton.Enabled = true;
            this._finishButton.Visible = true;
        }

        /// <summary>
        /// Only fills rows that already exist in _dictSets; keys without a cached row are ignored,
        /// so LoadData must have built the rows first. Keys match without regard to case.
        /// </summary>
        public void SetDestPath(Dictionary<string, string> updateItems)
        {
            foreach (KeyValuePair<string, string> item in updateItems)
            {

                if (_dictSets.ContainsKey(item.Key))
                {
                    _dictSets[item.Key].DestPath.Text = item.Value;
                }
            }
        }


        /// <summary>
        /// Runs every check even after one fails, so each shown row gets a check or cross image and
        /// its message. isValid collects the overall result. Next and the repair button are
        /// disabled up front and set again at the end.
        /// </summary>
        private void validButton_Click(object sender, EventArgs e)
        {
            bool isValid = true;
            this._nextButton.Enabled = false;
            programInfoContainerButton.Enabled = false;
            ClearError();
            string error = null;
            // Only a null or empty string fails here; whitespace goes on to the service call.
            if (string.IsNullOrEmpty(licenseUriTextBox.Text))
            {
                isValid = false;
                errorProvider.SetError(licenseUriTextBox, "授权中心不能为空");
            }
            else
            {
                // The slash is appended to the text box itself, so the edited address is what
                // SaveData later stores. Example: "abc" becomes "abc/".
                if (!licenseUriTextBox.Text.EndsWith("/"))
                {
                    licenseUriTextBox.Text += "/";
                }

                if (!ValidLicense(licenseUriTextBox.Text, out error))
                {
                    isValid = false;
                    errorProvider.SetError(licenseUriTextBox, error);
                }
            }

            // license.xml must exist under the @System folder of the patch data. This error goes
            // on the license box and replaces any license error set above, because ErrorProvider
            // keeps one message per control.
            string licenseFile = Path.Combine(Utilities.PatchDataPath, @"@System\license.xml");
            if (!File.Exists(licenseFile))
            {
                isValid = false;
                errorProvider.SetError(licenseUriTextBox, "版更包中未包含授权文件 license.xml");
            }

            foreach (CheckSet item in _dictSets.Values)
            {

                if (this.itemsTableLayoutPanel.Controls.Contains(item.Label))
                {
                    // The online-update flag is false here. ValidItem checks the folder exists
                    // and, for the listed items, that Version.xml names the same product as the
                    // patch and passes the version rule of the patch type.
                    if (ValidItem(item.UpdateItem, item.DestPath.Text, this._patchInfo, false, Utilities.PatchFile, Utilities.PatchDataPath,out error))
                    {
                        //正确
                        item.CheckPicture.Image = global::UpdatePatch.Properties.Resources.check;
                    }
                    else
                    {
                        //错误

                        item.CheckPicture.Image = global::UpdatePatch.Properties.Resources.uncheck;
                        isValid = false;
                    }
                    // Called whether the row passed or failed. An empty message clears the icon,
                    // while a passing row can still carry a warning, such as the equal type-key
                    // message from CheckVersionTypekey.
                    this.errorProvider.SetError(item.CheckPicture, error);
                }



            }

            // Only when the license, license.xml and every shown row pass does Next become usable
            // and the repair button disappear.
            if (isValid)
            {
                this._nextButton.Visible = true;
                this._nextButton.Enabled = true;
                this.programInfoContainerButton.Visible = false;
                this.programInfoContainerButton.Enabled = false;

            }
            else
            {
                // A failed check offers the repair of the ProgramInfoContainer files.
                this.programInfoContainerButton.Visible = true;
                this.programInfoContainerButton.Enabled = true;
            }
        }

        /// <summary>
        /// Creates a LicenseService proxy for the address and makes one call, discarding the
        /// result. Any exception counts as failure, and its full text, which Exception.ToString
        /// gives with the stack trace, becomes the error message.
        /// </summary>
        private bool ValidLicense(string url, out string error)
        {
            bool isValid = false;
            error = string.Empty;

            try
            {

                ILicenseService proxy = new LicenseService(url);

                proxy.GetCustomModuleTypeKeyMappingInfo();
                isValid = true;
            }
            catch (Exception ex)
            {
                error = string.Format("验证授权中心失败：{0}", ex);
            }
            return isValid;
        }

        /// <summary>
        /// Opens the shared folder dialog at the row's current path, or at the desktop root when
        /// the box is empty. The choice is written back to the tagged text box only on OK.
        /// </summary>
        private void btn_Click(object sender, EventArgs e)
        {
            if (sender is Button)
            {
                Button btn = sender as Button;

                if (btn.Tag is TextBox)
                {
                    if (!string.IsNullOrEmpty((btn.Tag as TextBox).Text))
                    {
                        this.folderBrowserDialog.SelectedPath = (btn.Tag as TextBox).Text;
                    }
                    else
                    {
                        this.folderBrowserDialog.RootFolder = Environment.SpecialFolder.Desktop;

                    }

                    if (this.folderBrowserDialog.ShowDialog() == DialogResult.OK)
                    {
                        (btn.Tag as TextBox).Text = folderBrowserDialog.SelectedPath;

                    }
                }
            }
        }

        /// <summary>
        /// Clears every errorProvider message and the check images of shown rows. Cached rows that
        /// are not shown keep their images until they are shown again.
        /// </summary>
        private void ClearError()
        {
            this.errorProvider.Clear();

            foreach (CheckSet item in _dictSets.Values)
            {
                if (this.itemsTableLayoutPanel.Controls.Contains(item.Label))
                {
                    item.CheckPicture.Image = null;
                }
            }
        }

        /// <summary>
        /// Returns true when there is advice to show, not when the item is valid. It works only for
        /// small-version patches and for items chosen by the base version's major number: below 2
        /// it covers client, server and webserver, otherwise server, webserver and deployserver.
        /// The item name is lowercased before the match.
        /// </summary>
        private bool ValidSmallPatchAdviseVersion(string item, string destPath, PatchEntity pe, out string adviseText)
        {
            bool isValid = false;
            adviseText = null;
            if (pe.PatchType == PatchTypeEnum.SmallVersion)
            {
                Version v = new Version(pe.BaseVersion);
                string[] smallPatchAdviseItems = null;
                if (v.Major < 2)
                {
                    smallPatchAdviseItems = new string[]{
                         "client"
                            ,"server"
                            ,"webserver"
                    };
                }
                else
                {
                    smallPatchAdviseItems = new string[]{
                         "server"
                            ,"webserver"
                            ,"deployserver"
                    };
                }

                if (smallPatchAdviseItems.Contains(item.ToLower()))
                {
                    string versionXml = Utilities.GetVersionFile(item, destPath, v);
                    if (File.Exists(versionXml))
                    {
                        VersionEntity ve = Utilities.GetVersion(versionXml, pe.TypeKey, pe.SysResourceId);
                        // Without an AdviseVersion in Version.xml there is no advice and the
                        // result stays false.
                        if (ve.AdviseVersion != null)
                        {
                            if (ve.AdviseVersion.CompareTo(new Version(pe.PatchVersion)) > 0)
                            {
                                // The advice text is picked by the three-letter Windows language
                                // name of the current UI culture and then wrapped in a fixed
                                // sentence that names the advised version.
                                adviseText = Utilities.GetLanguageString(ve.AdviseInfo, Thread.CurrentThread.CurrentUICulture.ThreeLetterWindowsLanguageName);
                                adviseText = string.Format("建议您升级到版本{0}，{1}。", ve.AdviseVersion, adviseText);
                                isValid = true;
                            }
                        }
                    }

                }
            }
            return isValid;
        }

        /// <summary>
        /// Platform counterpart of the small-patch advice, with the same item lists. Here the
        /// patch's own AdviseVersion is compared with the installed version, and the text comes
        /// from the patch's AdviseInfo rather than Version.xml.
        /// </summary>
        private bool ValidPlatformPatchAdviseVersion(string item, string destPath, PatchEntity pe, out string adviseText)
        {
            bool isValid = false;
            adviseText = null;
            if (pe.PatchType == PatchTypeEnum.Platform)
            {
                Version v = new Version(pe.BaseVersion);
                string[] platformPatchAdviseItems = null;
                if (v.Major < 2)
                {
                    platformPatchAdviseItems = new string[]{
                         "client"
                            ,"server"
                            ,"webserver"
                    };
                }
                else
                {
                    platformPatchAdviseItems = new string[]{
                         "server"
                            ,"webserver"
                            ,"deployserver"
                    };
                }

                if (platformPatchAdviseItems.Contains(item.ToLower()))
                {
                    string versionXml = Utilities.GetVersionFile(item, destPath, v);
                    if (File.Exists(versionXml))
                    {
                        VersionEntity ve = Utilities.GetVersion(versionXml, pe.TypeKey, pe.SysResourceId);
                        if (ve.Version != null)
                        {
                            if (new Version(pe.AdviseVersion).CompareTo(ve.Version) > 0)
                            {
                                adviseText = Utilities.GetLanguageString(pe.AdviseInfo, Thread.CurrentThread.CurrentUICulture.ThreeLetterWindowsLanguageName);
                                adviseText = string.Format("建议您升级到版本{0}，{1}。", pe.AdviseVersion, adviseText);
                                isValid = true;
                            }
                        }
                    }

                }
            }
            return isValid;
        }


        /// <summary>
        /// Static so it can be called without a control instance. A missing destination folder
        /// fails with Language.Error1 and skips the rest. For client, deployserver, server,
        /// webserver and sbepserver it requires Version.xml, a product name equal to the patch's
        /// without regard to case, and, unless NoVersionCheck is set, the CheckVersion rule. Any
        /// other item passes once its folder exists.
        /// </summary>
        internal static bool ValidItem(string item, string destPath, PatchEntity pe, bool isOnlineUpdate, string patchZipFile, string patchDataPath, out string error)
        {
            bool isValidItem = true;
            error = string.Empty;

            // The Version constructor throws on a null or malformed BaseVersion, so this can fail
            // before the folder check runs.
            Version v = new Version(pe.BaseVersion);
            string[] checkVersionItems = new string[]{
                        "client"
                        ,"deployserver"
                        , "server"
                        ,"webserver"
                        ,"sbepserver"
                    };
            if (!Directory.Exists(destPath))
            {
                error = Language.Error1;
                isValidItem = false;
            }


            if (isValidItem && (checkVersionItems.Contains(item.ToLower())))
            {
                string versionFile = Utilities.GetVersionFile(item, destPath, v);
                VersionEntity live = null;
                if (File.Exists(versionFile))
                {
                    // Read with the patch's type key and resource id, which CheckVersion compares.
                    live = Utilities.GetVersion(versionFile, pe.TypeKey, pe.SysResourceId);
                }

                // null here means Version.xml was not found at the path Utilities.GetVersionFile
                // built from the item, folder and base version.
                if (live == null)
                {
                    isValidItem = false;
                    error = string.Format(Language.GetString("VersionCheckControl_MissVersion"), "Version.xml");
                }
                else if (!live.Product.Equals(pe.Product, StringComparison.OrdinalIgnoreCase))
                {
                    isValidItem = false;
                    error = string.Format(Language.GetString("VersionCheckControl_ProductNotEquals"), pe.Product, live.Product);
                }
                else if (!pe.NoVersionCheck && !CheckVersion(live, item, pe.PatchType, out error, pe.IsAccumulatedPerMonth, pe.BaseVersion, pe.PatchVersion, pe.TypeKey))
                {
                    isValidItem = false;
                }

            }
            return isValidItem;
        }

        /// <summary>
        /// For client, server, webserver and deployserver it dispatches to one rule per patch type;
        /// any other item passes with an empty message. A patch type not named in the switch leaves
        /// result false and msg empty.
        /// </summary>
        internal static bool CheckVersion(VersionEntity ver, string item, PatchTypeEnum patchType, out string msg, bool isAccumulated, string patchBaseVersion, string patchVersion, string typekey)
        {
            bool result = false;
            msg = string.Empty;
            string[] checkVersionItems = new string[]{
                        "client"
                        , "server"
                        ,"webserver"
                        , "deployserver"
                    };



            if (checkVersionItems.Contains(item.ToLower()))
            {
                // A null entity fails with the missing Version.xml message.
                if (ver != null)
                {

                    switch (patchType)
                    {
                        case PatchTypeEnum.SmallVersion:
                            result = CheckVersionSmall(ver, patchBaseVersion, patchVersion, out msg, isAccumulated);
                            break;
                        case PatchTypeEnum.DailyVersion:
                            result = CheckVersionDaily(ver, patchBaseVersion, patchVersion, out msg);
                            break;
                        case PatchTypeEnum.TypekeyVersion:
                            result = CheckVersionTypekey(ver, patchBaseVersion, patchVersion, typekey, out msg);
                            break;
                        case PatchTypeEnum.SysQuery:
                        // SysQuery and SysValidate share one rule, which is the same as the
                        // type-key rule.
                        case PatchTypeEnum.SysValidate:
                            result = CheckVersionSysResource(ver, patchBaseVersion, patchVersion, typekey, out msg);
                            break;
                        case PatchTypeEnum.Platform:
                            result = CheckVersionPlatform(ver, patchBaseVersion, patchVersion, out msg);
                            break;
                    }

                }
                else
                {
                    result = false;
                    msg = string.Format(Language.GetString("VersionCheckControl_MissVersion"), "Version.xml");
                }
            }
            else
            {
                result = true;
            }
            return result;
        }


        /// <summary>
        /// The installed version must be at least the base version, or it fails with Typekey_3. The
        /// patch version string must have at least four dot-separated parts, because string.Join
        /// with count 4 throws otherwise. Only the first four parts build vfp. Example:
        /// "2.0.1.3.15" gives vfp 2.0.1.3.
        /// </summary>
        static private bool CheckVersionSysResource(VersionEntity ver, string baseVersion, string patchVersion, string typeKey, out string msg)
        {
            bool result = false;
            msg = string.Empty;
            Version vb = new Version(baseVersion);
            if (ver.Version.CompareTo(vb) >= 0)
            {
                bool isShowText = false;
                Version vfp = new Version(string.Join(".", patchVersion.Split(new char[] { '.' }), 0, 4));
                if (ver.Version.Major > 1)
                {
                    isShowText = vfp.CompareTo(ver.Version) > 0;
                }
                else
                {
                    isShowText = vfp.CompareTo(ver.Version) >= 0;
                }
                if (isShowText)
                {
                    // Type-key step: no installed type-key version passes. A greater patch
                    // type-key version passes. An equal one passes but sets the Typekey_5 warning.
                    // A lower one fails with Typekey_2. The comparison uses TypekeyVersion built
                    // from the full patch version string.
                    if (ver.TypeKeyVersion == null)
                    {
                        result = true;
                    }
                    else if (new TypekeyVersion("", patchVersion).CompareTo(ver.TypeKeyVersion) > 0)
                    {
                        result = true;
                    }
                    else if (new TypekeyVersion("", patchVersion).CompareTo(ver.TypeKeyVersion) == 0)
                    {
                        result = true;
                        msg = string.Format(Language.GetString("VersionCheckControl_Typekey_5"), ver.TypeKeyVersion.Version, patchVersion);
                    }
                    else
                    {
                        msg = string.Format(Language.GetString("VersionCheckControl_Typekey_2"), ver.TypeKeyVersion.Version, patchVersion);
                    }
                }
                else
                {
                    if (ver.Version.Major > 1)
                    {
                        msg = string.Format(Language.GetString("VersionCheckControl_Typekey_6"), vfp, ver.Version);
                    }
                    else
                    {
                        msg = string.Format(Language.GetString("VersionCheckControl_Typekey_4"), vfp, ver.Version);
                    }
                }

            }
            else
            {
                msg = string.Format(Language.GetString("VersionCheckControl_Typekey_3"), ver.Version, vb);
            }
            return result;
        }
        /// <summary>
        /// Applies exactly the rules of CheckVersionSysResource: installed at least the base
        /// version, the first four parts of the patch version newer (or equal for major 1 or
        /// lower), then the type-key comparison. Any change to one rule must be copied to the other
        /// to keep them alike.
        /// </summary>
        static private bool CheckVersionTypekey(VersionEntity ver, string baseVersion, string patchVersion, string typeKey, out string msg)
        {
            bool result = false;
            msg = string.Empty;
            Version vb = new Version(baseVersion);
            if (ver.Version.CompareTo(vb) >= 0)
            {
                bool isShowText = false;
                Version vfp = new Version(string.Join(".", patchVersion.Split(new char[] { '.' }), 0, 4));
                if (ver.Version.Major > 1)
                {
                    isShowText = vfp.CompareTo(ver.Version) > 0;
                }
                else
                {
                    isShowText = vfp.CompareTo(ver.Version) >= 0;
                }
                if (isShowText)
                {
                    if (ver.TypeKeyVersion == null)
                    {
                        result = true;
                    }
                    else if (new TypekeyVersion("", patchVersion).CompareTo(ver.TypeKeyVersion) > 0)
                    {
                        result = true;
                    }
                    else if (new TypekeyVersion("", patchVersion).CompareTo(ver.TypeKeyVersion) == 0)
                    {
                        result = true;
                        msg = string.Format(Language.GetString("VersionCheckControl_Typekey_5"), ver.TypeKeyVersion.Version, patchVersion);
                    }
                    else
                    {
                        msg = string.Format(Language.GetString("VersionCheckControl_Typekey_2"), ver.TypeKeyVersion.Version, patchVersion);
                    }
                }
                else
                {
                    if (ver.Version.Major > 1)
                    {
                        msg = string.Format(Language.GetString("VersionCheckControl_Typekey_6"), vfp, ver.Version);
                    }
                    else
                    {
                        msg = string.Format(Language.GetString("VersionCheckControl_Typekey_4"), vfp, ver.Version);
                    }
                }

            }
            else
            {
                msg = string.Format(Language.GetString("VersionCheckControl_Typekey_3"), ver.Version, vb);
            }
            return result;
        }


        /// <summary>
        /// The installed version must equal the base version exactly, or it fails with Patch_3. An
        /// empty installed DailyVersion passes. Otherwise the daily versions are compared as
        /// strings by String.CompareTo, which uses the current culture, not as Version objects.
        /// </summary>
        static private bool CheckVersionDaily(VersionEntity ver, string baseVersion, string patchVersion, out string msg)
        {
            bool result = false;
            Version vb = new Version(baseVersion);
            msg = string.Empty;
            if (ver.Version.Equals(vb))
            {
                if (string.IsNullOrEmpty(ver.DailyVersion))
                {
                    result = true;
                }
                else if (patchVersion.CompareTo(ver.DailyVersion) > 0)
                {
                    result = true;
                }
                else if (patchVersion.CompareTo(ver.DailyVersion) == 0)
                {
                    msg = Language.GetString("VersionCheckControl_Patch_1");
                }
                else
                {
                    msg = string.Format(Language.GetString("VersionCheckControl_Patch_2"), ver.DailyVersion, patchVersion);
                }
            }
            else
            {
                msg = string.Format(Language.GetString("VersionCheckControl_Patch_3"), ver.Version, vb);
            }
            return result;
        }


        /// <summary>
        /// The base version must equal the installed version exactly, or it fails with Platform_1.
        /// When Version.xml records a platform version, the patch's TypekeyVersion must compare
        /// greater or it fails with Platform_2. With no recorded platform version it passes.
        /// </summary>
        static private bool CheckVersionPlatform(VersionEntity ver, string baseVersion, string patchVersion, out string msg)
        {
            bool result = false;
            msg = string.Empty;
            TypekeyVersion tkv = new TypekeyVersion(null, patchVersion);
            Version vb = new Version(baseVersion);
            if (vb.CompareTo(ver.Version) != 0)
            {
                msg = string.Format(Language.GetString("VersionCheckControl_Platform_1"), vb, ver.Version);
            }
            else if (ver.PlatformVersion != null)
            {
                if (tkv.CompareTo(ver.PlatformVersion) > 0)
                {
                    result = true;
                }
                else
                {
                    msg = string.Format(Language.GetString("VersionCheckControl_Platform_2"), ver.PlatformVersion.Version, tkv.Version);
                }
            }
            else
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// The patch version is parsed directly, so it must be a valid System.Version string. An
        /// equal version fails with Small_1. If major, minor and build all match, a higher revision
        /// passes when the patch is accumulated per month; otherwise the revision must be exactly
        /// one above the installed one. A lower revision fails with Small_2, and any other
        /// difference fails with Small_3.
        /// </summary>
        static private bool CheckVersionSmall(VersionEntity ver, string baseVersion, string patchVersion, out string msg, bool isAccumulated)
        {
            bool result = false;
            msg = string.Empty;

            Version liveVersion = ver.Version;



            Version fpVersion = new Version(patchVersion);
            if (fpVersion.CompareTo(liveVersion) == 0)
            {
                msg = Language.GetString("VersionCheckControl_Small_1");
            }
            else if (fpVersion.Major == liveVersion.Major
                && fpVersion.Minor == liveVersion.Minor
                && fpVersion.Build == liveVersion.Build)
            {
                if (fpVersion.CompareTo(liveVersion) > 0)
                {
                    // 根据修订版本号是否连续 判断客户端是否能跳跃月份更新
                    if (isAccumulated)
                        result = true;
                    else
                    {
                        if (fpVersion.Revision - liveVersion.Revision == 1)
                            result = true;
                        else
                        {
                            result = false;
                            msg = string.Format("非月累计小版不可跨版本更新。待更新版本（版号：{0}）（版更片版号：{1} ）", liveVersion, fpVersion);
                        }
                    }
                }
                else
                {
                    msg = string.Format(Language.GetString("VersionCheckControl_Small_2"), liveVersion, fpVersion);
                }
            }
            else
            {
                msg = string.Format(Language.GetString("VersionCheckControl_Small_3"), liveVersion, fpVersion);
            }

            return result;
        }


        /// <summary>
        /// Reads every entry of the zip and returns the names of file entries that contain both
        /// viewName and "LayoutContainer", matched with case. The list is empty when nothing
        /// matches.
        /// </summary>
        private List<string> ExistFile(string pZipFile, string viewName)
        {
            var filelist = new List<string>();
            using (ZipInputStream s = new ZipInputStream(File.OpenRead(pZipFile)))
            {
                ZipEntry theEntry;
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    if (theEntry.IsFile && theEntry.Name.Contains(viewName) && theEntry.Name.Contains(@"LayoutContainer"))
                    {
                        filelist.Add(theEntry.Name);
                    }
                }
                s.Close();
            }
            return filelist;
        }


        /// <summary>
        /// Called at the start of every LoadData, so a language change shows on the next load.
        /// </summary>
        private void SetLanguage()
        {
            this.label1.Text = Language.GetString("VersionCheckControl_Title");
            this.label2.Text = Language.GetString("VersionCheckControl_Item");
            this.label3.Text = Language.GetString("VersionCheckControl_Folder");
            this.label4.Text = Language.GetString("VersionCheckControl_CheckValue");
            validButton.Text = Language.GetString("VersionCheckControl_CheckButton");
            label5.Text = Language.GetString("VersionCheckControl_ControlCenter");
        }

        /// <summary>
        /// Any change of this radio button disables Next until a passing check enables it again.
        /// </summary>
        private void normalRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            _nextButton.Enabled = false;
        }

        /// <summary>
        /// Repairs the folder of each shown row in turn. The first exception stops the loop and
        /// shows its full text, and folders already repaired keep their changes. The success
        /// message appears only if no folder threw.
        /// </summary>
        private void programInfoContainerButton_Click(object sender, EventArgs e)
        {
            try
            {
                foreach (CheckSet item in _dictSets.Values)
                {
                    if (this.itemsTableLayoutPanel.Controls.Contains(item.Label))
                    {
                        this.RepairProgramInfoContainer(item.DestPath.Text);
                    }
                }

                MessageBox.Show("修复成功!");
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("修复失败:{0}", ex));
            }
            
        }

        /// <summary>
        /// Searches three fixed subfolders of the destination for ProgramInfoContainer.dcxml,
        /// looking at the top level only. Each ProgramInfo entry whose TypeKey starts with 'Y'
        /// moves into a sibling Y.ProgramInfoContainer.dcxml and replaces any entry there with the
        /// same TypeKey. Then the matching zh-CHT file is handled the same way, with entries found
        /// by Oid.
        /// </summary>
        private void RepairProgramInfoContainer(string destPath)
        {
            string[] filePaths = new string[] { 
            @"Application\Customization\BusinessObjects\ProgramInfoContainerElement",
            @"bin\Customization\BusinessObjects\ProgramInfoContainerElement",
            @"Shared\Customization\BusinessObjects\ProgramInfoContainerElement",
            };

            List<string> files = new List<string>();
            string fileDirectory = string.Empty;
            foreach (string filepath in filePaths)
            {
                fileDirectory = Path.Combine(destPath, filepath);
                // Folders that do not exist are skipped, so a destination with none of them adds
                // no files and changes nothing.
                if (Directory.Exists(fileDirectory))
                {
                    files.AddRange(Directory.GetFiles(fileDirectory, "ProgramInfoContainer.dcxml", SearchOption.TopDirectoryOnly));
                }
            }
            
            XmlNode programInfoNode;
            string userProgramInfoPath;
            XmlDocument userProgramInfo;
            XmlNode programInfo;
            XmlNodeList nodes;
            XmlNode newProgramInfo;
            XmlNode programInfos;
            string chtProgramInfoPath;
            XmlDocument chtProgramInfo;
            XmlNodeList chtNodes;
            string userChtProgramInfoPath;
            XmlDocument userChtProgramInfo;
            XmlAttribute actionNode;
            foreach (string f in files)
            {
                XmlDocument programInfoContainer = new XmlDocument();
                programInfoContainer.Load(f);

                // Selects the ProgramInfo parent of any TypeKey child whose text starts with 'Y'.
                XmlNodeList programInfoNodeList = programInfoContainer.SelectNodes("//ProgramInfo/TypeKey[starts-with(.,'Y')]/..");
                // When a file has no such entries, it is neither saved nor is its zh-CHT file
                // examined.
                if (programInfoNodeList.Count > 0)
                {
                    userProgramInfoPath = Path.Combine(Path.GetDirectoryName(f), "Y.ProgramInfoContainer.dcxml");

                    userProgramInfo = new XmlDocument();
                    if (File.Exists(userProgramInfoPath))
                    {
                        userProgramInfo.Load(userProgramInfoPath);
                    }
                    else
                    {
                        // A missing user file starts from a fixed skeleton with a default title
                        // setting and an empty ProgramInfos list.
                        userProgramInfo.LoadXml("<ProgramInfoContainer><DefaultSetting><DefaultProgramInfoSetting><TitleExpression>请输入默认的标题</TitleExpression></DefaultProgramInfoSetting></DefaultSetting><ProgramInfos></ProgramInfos></ProgramInfoContainer>");
                    }

                   

                    foreach (object node in programInfoNodeList)
                    {
                        programInfoNode = node as XmlNode;
                        // Removing earlier entries with the same TypeKey means a repeated repair
                        // replaces them instead of duplicating them.
                        nodes = userProgramInfo.SelectNodes("//ProgramInfo[TypeKey='" + programInfoNode["TypeKey"].InnerText + "']");
                        foreach (object oldNode in nodes)
                        {
                            programInfo = oldNode as XmlNode;
                            programInfo.ParentNode.RemoveChild(programInfo);
                        }

                        newProgramInfo = userProgramInfo.CreateElement("ProgramInfo");
                        // Only the inner XML is copied, so attributes on the source ProgramInfo
                        // element are not carried over.
                        newProgramInfo.InnerXml = programInfoNode.InnerXml;

                        programInfos = userProgramInfo.SelectSingleNode("//ProgramInfos");
                        // If the user file has no ProgramInfos element, one is created under the
                        // root before the entry is appended.
                        if (programInfos == null)
                        {
                            programInfos = userProgramInfo.CreateElement("ProgramInfos");
                            userProgramInfo.SelectSingleNode("//ProgramInfoContainer").AppendChild(programInfos);
                        }
                        programInfos.AppendChild(newProgramInfo);
                        // The entry is removed from the in-memory source document; nothing reaches
                        // disk until both Saves below.
                        programInfoNode.ParentNode.RemoveChild(programInfoNode);
                    }

                    // Both files are written only after all entries are moved, the Y file first, so
                    // a failed write loses no entry: at worst one stands in both files until the
                    // repair runs again.
                    userProgramInfo.Save(userProgramInfoPath);
                    programInfoContainer.Save(f);

                    //多语言
                    chtProgramInfoPath = Path.Combine(Path.GetDirectoryName(f), "zh-CHT\\ProgramInfoContainer.CHT.dcxml");
                    if (File.Exists(chtProgramInfoPath))
                    {
                        chtProgramInfo = new XmlDocument();
                        chtProgramInfo.Load(chtProgramInfoPath);

                        // Entries here are chosen by an Oid attribute starting with 'Y', not by
                        // TypeKey.
                        chtNodes = chtProgramInfo.SelectNodes("//ProgramInfo[starts-with(@Oid,'Y')]");
                        if (chtNodes.Count > 0)
                        {
                            userChtProgramInfoPath = Path.Combine(Path.GetDirectoryName(chtProgramInfoPath), "Y.ProgramInfoContainer.CHT.dcxml");

                            userChtProgramInfo = new XmlDocument();
                            if (File.Exists(userChtProgramInfoPath))
                            {
                                userChtProgramInfo.Load(userChtProgramInfoPath);
                            }
                            else
                            {
                                // The skeleton for a new traditional Chinese user file has only an
                                // empty ProgramInfos list.
                                userChtProgramInfo.LoadXml("<ProgramInfoContainer><ProgramInfos></ProgramInfos></ProgramInfoContainer>");
                            }

                          

                            foreach (object node in chtNodes)
                            {
                                programInfoNode = node as XmlNode;
                                // Earlier entries with the same Oid are removed first, so the
                                // moved entry replaces them.
                                nodes = userChtProgramInfo.SelectNodes("//ProgramInfo[@Oid='" + programInfoNode.Attributes["Oid"].Value + "']");
                                foreach (object oldNode in nodes)
                                {
                                    programInfo = oldNode as XmlNode;
                                    programInfo.ParentNode.RemoveChild(programInfo);
                                }

                                newProgramInfo = userChtProgramInfo.CreateElement("ProgramInfo");
                                newProgramInfo.InnerXml = programInfoNode.InnerXml;
                                // Besides the inner XML, the new entry gets Action="Edit" and the
                                // source Oid. The Oid is what the lookup above matches on a later
                                // repair.
                                actionNode = userChtProgramInfo.CreateAttribute("Action");
                                actionNode.Value = "Edit";
                                newProgramInfo.Attributes.Append(actionNode);
                                actionNode = userChtProgramInfo.CreateAttribute("Oid");
                                actionNode.Value = programInfoNode.Attributes["Oid"].Value;
                                newProgramInfo.Attributes.Append(actionNode);

                                programInfos = userChtProgramInfo.SelectSingleNode("//ProgramInfos");
                                if (programInfos == null)
                                {
                                    programInfos = userChtProgramInfo.CreateElement("ProgramInfos");
                                    userChtProgramInfo.SelectSingleNode("//ProgramInfoContainer").AppendChild(programInfos);
                                }
                                programInfos.AppendChild(newProgramInfo);
                                programInfoNode.ParentNode.RemoveChild(programInfoNode);
                            }

                            // As with the main file, the Y file is written before the source file.
                            userChtProgramInfo.Save(userChtProgramInfoPath);
                            chtProgramInfo.Save(chtProgramInfoPath);
                        }

                    }


                }

            }

        }
      
        #region Windows Form Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.itemsTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.validButton = new System.Windows.Forms.Button();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.label5 = new System.Windows.Forms.Label();
            this.licenseUriTextBox = new System.Windows.Forms.TextBox();
            this.programInfoContainerButton = new System.Windows.Forms.Button();
            this.tipErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.itemsTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tipErrorProvider)).BeginInit();
            this.SuspendLayout();
            // label1
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("宋体", 15.75F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(33, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(164, 21);
            this.label1.TabIndex = 0;
            this.label1.Text = "配置及版本检查";
            // itemsTableLayoutPanel
            this.itemsTableLayoutPanel.ColumnCount = 4;
            this.itemsTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.itemsTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 286F));
            this.itemsTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 38F));
            this.itemsTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 59F));
            this.itemsTableLayoutPanel.Controls.Add(this.label2, 0, 0);
            this.itemsTableLayoutPanel.Controls.Add(this.label3, 1, 0);
            this.itemsTableLayoutPanel.Controls.Add(this.label4, 3, 0);
            this.itemsTableLayoutPanel.Location = new System.Drawing.Point(37, 81);
            this.itemsTableLayoutPanel.Name = "itemsTableLayoutPanel";
            this.itemsTableLayoutPanel.RowCount = 1;
            this.itemsTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.itemsTableLayoutPanel.Size = new System.Drawing.Size(522, 30);
            this.itemsTableLayoutPanel.TabIndex = 1;
            // label2
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 1;
            this.label2.Text = "更新项目";
            // label3
            this.label3.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(142, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 12);
            this.label3.TabIndex = 1;
            this.label3.Text = "目标文件夹";
            // label4
            this.label4.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(466, 9);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 12);
            this.label4.TabIndex = 1;
            this.label4.Text = "检查结果";
            // validButton
            this.validButton.Location = new System.Drawing.Point(452, 41);
            this.validButton.Name = "validButton";
            this.validButton.Size = new System.Drawing.Size(107, 33);
            this.validButton.TabIndex = 2;
            this.validButton.Text = "开始检查";
            this.validButton.UseVisualStyleBackColor = true;
            this.validButton.Click += new System.EventHandler(this.validButton_Click);
            // errorProvider
            this.errorProvider.ContainerControl = this;
            // label5
            this.label5.AutoSize = true;
            this.label5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label5.Location = new System.Drawing.Point(40, 58);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(77, 12);
            this.label5.TabIndex = 25;
            this.label5.Text = "一体化授权：";
            // licenseUriTextBox
            this.licenseUriTextBox.Location = new System.Drawing.Point(123, 53);
            this.licenseUriTextBox.Name = "licenseUriTextBox";
            this.licenseUriTextBox.Size = new System.Drawing.Size(323, 21);
            this.licenseUriTextBox.TabIndex = 26;
            // programInfoContainerButton
            this.programInfoContainerButton.Enabled = false;
            this.programInfoContainerButton.Location = new System.Drawing.Point(411, 338);
            this.programInfoContainerButton.Name = "programInfoContainerButton";
            this.programInfoContainerButton.Size = new System.Drawing.Size(148, 33);
            this.programInfoContainerButton.TabIndex = 27;
            this.programInfoContainerButton.Text = "修复ProgramInfoContainer";
            this.programInfoContainerButton.UseVisualStyleBackColor = true;
            this.programInfoContainerButton.Visible = false;
            this.programInfoContainerButton.Click += new System.EventHandler(this.programInfoContainerButton_Click);
            // tipErrorProvider
            this.tipErrorProvider.BlinkRate = 500;
            this.tipErrorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.AlwaysBlink;
            this.tipErrorProvider.ContainerControl = this;
            // VersionCheckControl
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.programInfoContainerButton);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.licenseUriTextBox);
            this.Controls.Add(this.validButton);
            this.Controls.Add(this.itemsTableLayoutPanel);
            this.Controls.Add(this.label1);
            this.Name = "VersionCheckControl";
            this.itemsTableLayoutPanel.ResumeLayout(false);
            this.itemsTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tipErrorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private Label label1;
        private TableLayoutPanel itemsTableLayoutPanel;
        private Label label2;
        private Label label3;
        private Label label4;
        private Button validButton;
        private FolderBrowserDialog folderBrowserDialog;
        /// <summary>
        /// Shows validation errors. ClearError clears it at the start of every check and every
        /// load.
        /// </summary>
        private ErrorProvider errorProvider;
        private Label label5;
        private TextBox licenseUriTextBox;
        /// <summary>
        /// The designer starts this button hidden and disabled. Only a failed check in
        /// validButton_Click shows it.
        /// </summary>
        private Button programInfoContainerButton;
        /// <summary>
        /// Blinks at 500 ms and is used only for the license hint set in the constructor.
        /// ClearError never touches it.
        /// </summary>
        private ErrorProvider tipErrorProvider;


    }
}
