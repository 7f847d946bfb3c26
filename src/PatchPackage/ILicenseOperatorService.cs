using System.CodeDom.Compiler;
namespace PatchPackage
{
    [GeneratedCode("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="LicenseOperatorService.ILicenseOperatorService")]
    public interface ILicenseOperatorService
    {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILicenseOperatorService/LicenseOperator", ReplyAction="http://tempuri.org/ILicenseOperatorService/LicenseOperatorResponse")]
        string LicenseOperator(string text);
    }
}
