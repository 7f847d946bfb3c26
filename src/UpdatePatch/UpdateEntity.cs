using System.Collections.Generic;

namespace UpdatePatch
{
    /// <summary>
    /// 升版信息：选中的更新项目及授权中心地址。
    /// </summary>
    public class UpdateEntity
    {
        public UpdateEntity()
        {
            PatchItems = new Dictionary<string, PatchItem>();
        }

        /// <summary>
        /// 按项目名称保存的更新项目。
        /// </summary>
        public Dictionary<string, PatchItem> PatchItems { get; private set; }

        /// <summary>
        /// 授权中心地址。
        /// </summary>
        public string LicenseUri { get; set; }
    }

    /// <summary>
    /// 一个更新项目及其更新结果。
    /// </summary>
    public class PatchItem
    {
        public string Item { get; set; }

        public string DestinationPath { get; set; }

        /// <summary>
        /// 未更新时为 null。
        /// </summary>
        public bool? IsUpdateSuccess { get; set; }

        public string UpdateMessage { get; set; }
    }

    /// <summary>
    /// Patch.XML 中 ActionList 的一个自定义动作。
    /// </summary>
    public class ActionEntity
    {
        public string Name { get; set; }

        public string Item { get; set; }

        public ActionTypeEnum ActionType { get; set; }

        public string Command { get; set; }

        public string Argument { get; set; }

        /// <summary>
        /// 等待秒数，-1 为一直等待。
        /// </summary>
        public int Delay { get; set; }
    }
}
