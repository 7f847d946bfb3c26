/*
 * Supplies the UpdatePatch screens with localized text from one shared ResourceManager. A static
 * constructor runs once, before any member is first used, and chooses between two resource base
 * names from the current thread's UI culture name. Every property and GetString then look up a key
 * in that single manager, so the choice made at that moment holds for the rest of the process even
 * if CurrentUICulture later changes.
 */
using System;
using System.Text;
using System.Threading;

namespace UpdatePatch
{
	internal static class Language
	{
        /// <summary>
        /// Backing field for ResourceManager. It is assigned only in the static constructor through
        /// the private setter, so other code can read the manager but cannot replace it.
        /// </summary>
        private static System.Resources.ResourceManager resourceManager;
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                return UpdatePatch.Language.resourceManager;
            }
            private set
            {
                UpdatePatch.Language.resourceManager = value;
            }
        }
        /// <summary>
        /// Because this is a static constructor, the runtime runs it exactly once, before the first
        /// access to any member. That guarantees resourceManager is set before any lookup reads it.
        /// </summary>
        static Language()
        {
            // The culture name is compared ordinally and without regard to case, so "zh-CN" and
            // "zh-cn" both match. Any other name takes the else branch. For example, "en-US" and
            // "zh-TW" both load the zhCHT base name, and only a "zh-CN" culture loads
            // "UpdatePatch.Properties.Resources".
            if (System.Threading.Thread.CurrentThread.CurrentUICulture.Name.Equals("zh-CN", System.StringComparison.OrdinalIgnoreCase))
            {
                UpdatePatch.Language.ResourceManager = new System.Resources.ResourceManager("UpdatePatch.Properties.Resources", typeof(UpdatePatch.Language).Assembly);
            }
            else
            {
                UpdatePatch.Language.ResourceManager = new System.Resources.ResourceManager("UpdatePatch.Properties.Resources.zhCHT", typeof(UpdatePatch.Language).Assembly);
            }
            // With IgnoreCase on, a caller of GetString("cancel") still finds the "Cancel" entry.
            // The setting covers every lookup because it is made here, before any property can be
            // read.
            UpdatePatch.Language.ResourceManager.IgnoreCase = true;
        }
        /// <summary>
        /// Generic lookup for keys that have no dedicated property below. ResourceManager.GetString
        /// returns null when the key is absent. It throws MissingManifestResourceException when the
        /// resources for the chosen base name cannot be found in this assembly.
        /// </summary>
        internal static string GetString(string key)
        {
            return UpdatePatch.Language.ResourceManager.GetString(key);
        }
        /// <summary>
        /// Each property below reads one fixed key through the same manager. The value is fetched
        /// on every read and is not cached in this class.
        /// </summary>
        internal static string Cancel
        {
            get
            {
                return UpdatePatch.Language.ResourceManager.GetString("Cancel");
            }
        }
        internal static string Done
        {
            get
            {
                return UpdatePatch.Language.ResourceManager.GetString("Done");
            }
        }
        internal static string Error1
        {
            get
            {
                return UpdatePatch.Language.ResourceManager.GetString("Error1");
            }
        }
        internal static string Error2
        {
            get
            {
                return UpdatePatch.Language.ResourceManager.GetString("Error2");
            }
        }
        internal static string Error3
        {
            get
            {
                return UpdatePatch.Language.ResourceManager.GetString("Error3");
            }
        }
        internal static string IsAdministrator
        {
            get
            {
                return UpdatePatch.Language.ResourceManager.GetString("IsAdministrator");
            }
        }
        internal static string Laststep
        {
            get
            {
                return UpdatePatch.Language.ResourceManager.GetString("Laststep");
            }
        }
        internal static string Nextstep
        {
            get
            {
                return UpdatePatch.Language.ResourceManager.GetString("Nextstep");
            }
        }
        internal static string PickupTitleMsg
        {
            get
            {
                return UpdatePatch.Language.ResourceManager.GetString("PickupTitleMsg");
            }
        }
        internal static string PickupZipMsg
        {
            get
            {
                return UpdatePatch.Language.ResourceManager.GetString("PickupZipMsg");
            }
        }
        internal static string Typekey
        {
            get
            {
                return UpdatePatch.Language.ResourceManager.GetString("Typekey");
            }
        }
        internal static string UpdateCancel
        {
            get
            {
                return UpdatePatch.Language.ResourceManager.GetString("UpdateCancel");
            }
        }
        internal static string UpdateFailed
        {
            get
            {
                return UpdatePatch.Language.ResourceManager.GetString("UpdateFailed");
            }
        }
        internal static string UpdateStarted
        {
            get
            {
                return UpdatePatch.Language.ResourceManager.GetString("UpdateStarted");
            }
        }
        internal static string UpdateSuccessed
        {
            get
            {
                return UpdatePatch.Language.ResourceManager.GetString("UpdateSuccessed");
            }
        }
        internal static string SelectUpdateItem
        {
            get
            {
                return UpdatePatch.Language.ResourceManager.GetString("SelectUpdateItem");
            }
        }
        internal static string ReportForm_UpdateReport
        {
            get
            {
                return UpdatePatch.Language.ResourceManager.GetString("ReportForm_UpdateReport");
            }
        }
        internal static string ReportForm_SaveButton
        {
            get
            {
                return UpdatePatch.Language.ResourceManager.GetString("ReportForm_SaveButton");
            }
        }
        internal static string ReportForm_CloseButton
        {
            get
            {
                return UpdatePatch.Language.ResourceManager.GetString("ReportForm_CloseButton");
            }
        }
        internal static string ReportForm_FileFilter
        {
            get
            {
                return UpdatePatch.Language.ResourceManager.GetString("ReportForm_FileFilter");
            }
        }
        internal static string ReportForm_SaveMessage
        {
            get
            {
                return UpdatePatch.Language.ResourceManager.GetString("ReportForm_SaveMessage");
            }
        }
        /// <summary>
        /// Keys with a form-name prefix, such as ReportForm_ and UpdateForm_, come from the same
        /// resource set as the unprefixed keys above. They follow the same culture choice and the
        /// same case-insensitive lookup.
        /// </summary>
        internal static string UpdateForm_CancelUpdateMsg
        {
            get
            {
                return UpdatePatch.Language.ResourceManager.GetString("UpdateForm_CancelUpdateMsg");
            }
        }
        internal static string UpdateForm_CancelUpdateTitle
        {
            get
            {
                return UpdatePatch.Language.ResourceManager.GetString("UpdateForm_CancelUpdateTitle");
            }
        }
	}
}
