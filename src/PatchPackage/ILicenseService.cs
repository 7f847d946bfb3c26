using PatchPackage;

namespace PatchPackage
{
    /// <summary>
    /// Licensing queries used by the wizard. AccreditTypekey signals failure as result 0, so check
    /// result before treating Message as a code.
    /// </summary>
    public interface ILicenseService
    {
        /// <summary>
        /// 查获授权码信息
        /// </summary>
        LicenseInfo GetLicenseInfo();
        /// <summary>
        /// 使用特征码考取授权码
        /// </summary>
        /// <param name="programInfo">授权码信息,包括特征码、软件ID、出现次数</param>
        /// <returns>失败：result 0 ，Message 描述失败原因</returns>
        ///          成功：result 1,Message 授权码，OperatorMessage 提示消息
        LicenseOperator AccreditTypekey(ProgramInfo programInfo);

        /// <summary>
        /// 查询客户机添加的DLL模块和灰进程解析模块列表，如没有添加则返无
        /// </summary>
        ModuleTypeKeyMappingInfo GetCustomModuleTypeKeyMappingInfo();
    }
}
