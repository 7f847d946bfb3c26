#pragma warning disable 1591

namespace UpdatePatch.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("UpdatePatch.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap check {
            get {
                object obj = ResourceManager.GetObject("check", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap zentelixlog {
            get {
                object obj = ResourceManager.GetObject("zentelixlog", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap zentelixlog1 {
            get {
                object obj = ResourceManager.GetObject("zentelixlog1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string Done {
            get {
                return ResourceManager.GetString("Done", resourceCulture);
            }
        }

        internal static string Error1 {
            get {
                return ResourceManager.GetString("Error1", resourceCulture);
            }
        }

        internal static string Error2 {
            get {
                return ResourceManager.GetString("Error2", resourceCulture);
            }
        }

        internal static string Error3 {
            get {
                return ResourceManager.GetString("Error3", resourceCulture);
            }
        }

        internal static System.Drawing.Icon eventlogInfo {
            get {
                object obj = ResourceManager.GetObject("eventlogInfo", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap Infomation {
            get {
                object obj = ResourceManager.GetObject("Infomation", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string IsAdministrator {
            get {
                return ResourceManager.GetString("IsAdministrator", resourceCulture);
            }
        }

        internal static string Laststep {
            get {
                return ResourceManager.GetString("Laststep", resourceCulture);
            }
        }

        internal static string Nextstep {
            get {
                return ResourceManager.GetString("Nextstep", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap nocheck {
            get {
                object obj = ResourceManager.GetObject("nocheck", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string PickupTitleMsg {
            get {
                return ResourceManager.GetString("PickupTitleMsg", resourceCulture);
            }
        }

        internal static string PickupZipMsg {
            get {
                return ResourceManager.GetString("PickupZipMsg", resourceCulture);
            }
        }

        internal static string ReportControl_DetailButton {
            get {
                return ResourceManager.GetString("ReportControl_DetailButton", resourceCulture);
            }
        }

        internal static string ReportControl_Item {
            get {
                return ResourceManager.GetString("ReportControl_Item", resourceCulture);
            }
        }

        internal static string ReportControl_Title {
            get {
                return ResourceManager.GetString("ReportControl_Title", resourceCulture);
            }
        }

        internal static string ReportControl_Value {
            get {
                return ResourceManager.GetString("ReportControl_Value", resourceCulture);
            }
        }

        internal static string ReportForm_CloseButton {
            get {
                return ResourceManager.GetString("ReportForm_CloseButton", resourceCulture);
            }
        }

        internal static string ReportForm_FileFilter {
            get {
                return ResourceManager.GetString("ReportForm_FileFilter", resourceCulture);
            }
        }

        internal static string ReportForm_SaveButton {
            get {
                return ResourceManager.GetString("ReportForm_SaveButton", resourceCulture);
            }
        }

        internal static string ReportForm_SaveMessage {
            get {
                return ResourceManager.GetString("ReportForm_SaveMessage", resourceCulture);
            }
        }

        internal static string ReportForm_UpdateReport {
            get {
                return ResourceManager.GetString("ReportForm_UpdateReport", resourceCulture);
            }
        }

        internal static string SelectUpdateItem {
            get {
                return ResourceManager.GetString("SelectUpdateItem", resourceCulture);
            }
        }

        internal static string Typekey {
            get {
                return ResourceManager.GetString("Typekey", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap uncheck {
            get {
                object obj = ResourceManager.GetObject("uncheck", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string UpdateCancel {
            get {
                return ResourceManager.GetString("UpdateCancel", resourceCulture);
            }
        }

        internal static string UpdateControl_CancelMsg {
            get {
                return ResourceManager.GetString("UpdateControl_CancelMsg", resourceCulture);
            }
        }

        internal static string UpdateControl_Coping {
            get {
                return ResourceManager.GetString("UpdateControl_Coping", resourceCulture);
            }
        }

        internal static string UpdateControl_Item {
            get {
                return ResourceManager.GetString("UpdateControl_Item", resourceCulture);
            }
        }

        internal static string UpdateControl_Title {
            get {
                return ResourceManager.GetString("UpdateControl_Title", resourceCulture);
            }
        }

        internal static string UpdateControl_Value {
            get {
                return ResourceManager.GetString("UpdateControl_Value", resourceCulture);
            }
        }

        internal static string UpdateFailed {
            get {
                return ResourceManager.GetString("UpdateFailed", resourceCulture);
            }
        }

        internal static string UpdateForm_CancelUpdateMsg {
            get {
                return ResourceManager.GetString("UpdateForm_CancelUpdateMsg", resourceCulture);
            }
        }

        internal static string UpdateForm_CancelUpdateTitle {
            get {
                return ResourceManager.GetString("UpdateForm_CancelUpdateTitle", resourceCulture);
            }
        }

        internal static string UpdateForm_Platform {
            get {
                return ResourceManager.GetString("UpdateForm_Platform", resourceCulture);
            }
        }

        internal static string UpdateForm_PublicResource {
            get {
                return ResourceManager.GetString("UpdateForm_PublicResource", resourceCulture);
            }
        }

        internal static string UpdateForm_Title {
            get {
                return ResourceManager.GetString("UpdateForm_Title", resourceCulture);
            }
        }

        internal static string UpdateStarted {
            get {
                return ResourceManager.GetString("UpdateStarted", resourceCulture);
            }
        }

        internal static string UpdateSuccessed {
            get {
                return ResourceManager.GetString("UpdateSuccessed", resourceCulture);
            }
        }

        internal static string VersionCheckControl_CheckButton {
            get {
                return ResourceManager.GetString("VersionCheckControl_CheckButton", resourceCulture);
            }
        }

        internal static string VersionCheckControl_CheckOnline {
            get {
                return ResourceManager.GetString("VersionCheckControl_CheckOnline", resourceCulture);
            }
        }

        internal static string VersionCheckControl_CheckOnlineFile {
            get {
                return ResourceManager.GetString("VersionCheckControl_CheckOnlineFile", resourceCulture);
            }
        }

        internal static string VersionCheckControl_CheckValue {
            get {
                return ResourceManager.GetString("VersionCheckControl_CheckValue", resourceCulture);
            }
        }

        internal static string VersionCheckControl_CloseProcessMsg {
            get {
                return ResourceManager.GetString("VersionCheckControl_CloseProcessMsg", resourceCulture);
            }
        }

        internal static string VersionCheckControl_ControlCenter {
            get {
                return ResourceManager.GetString("VersionCheckControl_ControlCenter", resourceCulture);
            }
        }

        internal static string VersionCheckControl_ControlCenter_Tip {
            get {
                return ResourceManager.GetString("VersionCheckControl_ControlCenter_Tip", resourceCulture);
            }
        }

        internal static string VersionCheckControl_Folder {
            get {
                return ResourceManager.GetString("VersionCheckControl_Folder", resourceCulture);
            }
        }

        internal static string VersionCheckControl_Item {
            get {
                return ResourceManager.GetString("VersionCheckControl_Item", resourceCulture);
            }
        }

        internal static string VersionCheckControl_MissApp {
            get {
                return ResourceManager.GetString("VersionCheckControl_MissApp", resourceCulture);
            }
        }

        internal static string VersionCheckControl_MissVersion {
            get {
                return ResourceManager.GetString("VersionCheckControl_MissVersion", resourceCulture);
            }
        }

        internal static string VersionCheckControl_Normal {
            get {
                return ResourceManager.GetString("VersionCheckControl_Normal", resourceCulture);
            }
        }

        internal static string VersionCheckControl_Online {
            get {
                return ResourceManager.GetString("VersionCheckControl_Online", resourceCulture);
            }
        }

        internal static string VersionCheckControl_Patch_1 {
            get {
                return ResourceManager.GetString("VersionCheckControl_Patch_1", resourceCulture);
            }
        }

        internal static string VersionCheckControl_Patch_2 {
            get {
                return ResourceManager.GetString("VersionCheckControl_Patch_2", resourceCulture);
            }
        }

        internal static string VersionCheckControl_Patch_3 {
            get {
                return ResourceManager.GetString("VersionCheckControl_Patch_3", resourceCulture);
            }
        }

        internal static string VersionCheckControl_Platform_1 {
            get {
                return ResourceManager.GetString("VersionCheckControl_Platform_1", resourceCulture);
            }
        }

        internal static string VersionCheckControl_Platform_2 {
            get {
                return ResourceManager.GetString("VersionCheckControl_Platform_2", resourceCulture);
            }
        }

        internal static string VersionCheckControl_ProductNotEquals {
            get {
                return ResourceManager.GetString("VersionCheckControl_ProductNotEquals", resourceCulture);
            }
        }

        internal static string VersionCheckControl_Small_1 {
            get {
                return ResourceManager.GetString("VersionCheckControl_Small_1", resourceCulture);
            }
        }

        internal static string VersionCheckControl_Small_2 {
            get {
                return ResourceManager.GetString("VersionCheckControl_Small_2", resourceCulture);
            }
        }

        internal static string VersionCheckControl_Small_3 {
            get {
                return ResourceManager.GetString("VersionCheckControl_Small_3", resourceCulture);
            }
        }

        internal static string VersionCheckControl_Text_Tip {
            get {
                return ResourceManager.GetString("VersionCheckControl_Text_Tip", resourceCulture);
            }
        }

        internal static string VersionCheckControl_Title {
            get {
                return ResourceManager.GetString("VersionCheckControl_Title", resourceCulture);
            }
        }

        internal static string VersionCheckControl_Typekey_1 {
            get {
                return ResourceManager.GetString("VersionCheckControl_Typekey_1", resourceCulture);
            }
        }

        internal static string VersionCheckControl_Typekey_2 {
            get {
                return ResourceManager.GetString("VersionCheckControl_Typekey_2", resourceCulture);
            }
        }

        internal static string VersionCheckControl_Typekey_3 {
            get {
                return ResourceManager.GetString("VersionCheckControl_Typekey_3", resourceCulture);
            }
        }

        internal static string VersionCheckControl_Typekey_4 {
            get {
                return ResourceManager.GetString("VersionCheckControl_Typekey_4", resourceCulture);
            }
        }

        internal static string VersionCheckControl_Typekey_5 {
            get {
                return ResourceManager.GetString("VersionCheckControl_Typekey_5", resourceCulture);
            }
        }

        internal static string VersionCheckControl_Typekey_6 {
            get {
                return ResourceManager.GetString("VersionCheckControl_Typekey_6", resourceCulture);
            }
        }

        internal static string VersionCheckControl_UpdateType {
            get {
                return ResourceManager.GetString("VersionCheckControl_UpdateType", resourceCulture);
            }
        }

        internal static string WelcomControl_LittleTitle {
            get {
                return ResourceManager.GetString("WelcomControl_LittleTitle", resourceCulture);
            }
        }

        internal static string WelcomControl_Product_B {
            get {
                return ResourceManager.GetString("WelcomControl_Product_B", resourceCulture);
            }
        }

        internal static string WelcomControl_Product_C {
            get {
                return ResourceManager.GetString("WelcomControl_Product_C", resourceCulture);
            }
        }

        internal static string WelcomControl_Product_I {
            get {
                return ResourceManager.GetString("WelcomControl_Product_I", resourceCulture);
            }
        }

        internal static string WelcomControl_Readme {
            get {
                return ResourceManager.GetString("WelcomControl_Readme", resourceCulture);
            }
        }

        internal static string WelcomControl_Title {
            get {
                return ResourceManager.GetString("WelcomControl_Title", resourceCulture);
            }
        }

        internal static string WelcomControl_Warn1 {
            get {
                return ResourceManager.GetString("WelcomControl_Warn1", resourceCulture);
            }
        }

        internal static string WelcomControl_Warn2 {
            get {
                return ResourceManager.GetString("WelcomControl_Warn2", resourceCulture);
            }
        }

        internal static string WelcomControl_WarnTypekey1 {
            get {
                return ResourceManager.GetString("WelcomControl_WarnTypekey1", resourceCulture);
            }
        }

        internal static string WelcomControl_WarnTypekey2 {
            get {
                return ResourceManager.GetString("WelcomControl_WarnTypekey2", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap xajax_loading {
            get {
                object obj = ResourceManager.GetObject("xajax-loading", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}

#pragma warning restore 1591
