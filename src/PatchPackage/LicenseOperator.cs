using RENLANEX.License.LicensingService.Models;

namespace PatchPackage
{
    /// <summary>
    /// 授权中心的一次操作：请求写入 Product、Operate 及所需信息，应答带回 Status 与 Description。
    /// </summary>
    public class LicenseOperator
    {
        /// <summary>
        /// Every member is a public read-write property because XmlSerializer carries only those.
        /// LicenseCenter copies Product and Operate from the request back into its answer.
        /// </summary>
        public string Product { get; set; }

        public string Operate { get; set; }

        public ProgramInfo ProgramInfo { get; set; }

        public LicenseInfo LicenseInfo { get; set; }

        public ModuleTypeKeyMappingInfo ModuleTypeKeyMappingInfo { get; set; }

        /// <summary>
        /// Set by the licensing center in its answer; LicenseCenter always sets Refused.
        /// </summary>
        public ServiceStatus Status { get; set; }

        public string Description { get; set; }
    }

    /// <summary>
    /// 授权码信息（license.xml），包括特征码、软件ID、出现次数。
    /// </summary>
    public class ProgramInfo
    {
        public string FeatureCode { get; set; }

        public string SoftwareId { get; set; }

        public int Count { get; set; }
    }

    /// <summary>
    /// 客户机添加的DLL模块和灰进程解析模块列表。
    /// </summary>
    public class ModuleTypeKeyMappingInfo
    {
    }

    /// <summary>
    /// 产品模式中的模块。
    /// </summary>
    public class Module
    {
    }
}
