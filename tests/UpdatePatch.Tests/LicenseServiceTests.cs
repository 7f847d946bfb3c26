using System;
using PatchPackage;
using RENLANEX.License.LicensingService.Models;
using Xunit;

namespace UpdatePatch.Tests
{
    public class LicenseServiceTests
    {
        [Fact]
        public void StandInAnswersTheCheckAndRefusesTheLicence()
        {
            using (LicenseCenter center = new LicenseCenter())
            {
                ILicenseService service = new LicenseService(center.Address);
                // LicenseCenter refuses everything, so the mapping query gives null instead of
                // throwing.
                Assert.Null(service.GetCustomModuleTypeKeyMappingInfo());

                LicenseOperator answer = service.AccreditTypekey(new ProgramInfo() { FeatureCode = "F1", SoftwareId = "S1", Count = 1 });
                Assert.Equal(ServiceStatus.Refused, answer.Status);
                // AccreditTypekey sends the CreateCustomModuleTypeKeyMappingInfo operation, and
                // LicenseCenter echoes Operate back.
                Assert.Equal("CreateCustomModuleTypeKeyMappingInfo", answer.Operate);
                Assert.Equal("授权中心拒绝了此请求（授权中心替身）", answer.Description);
            }
        }

        [Fact]
        public void EmptyOrSilentAddressFails()
        {
            Assert.Throws<ArgumentException>(() => new LicenseService("").GetCustomModuleTypeKeyMappingInfo());
            // No one listens on a free port, so the call fails with the service's own connection
            // message.
            Exception ex = Assert.ThrowsAny<Exception>(() => new LicenseService("http://127.0.0.1:" + LicenseCenter.FreePort() + "/").GetCustomModuleTypeKeyMappingInfo());
            Assert.Equal("连接授权中心失败，请联系相关人员", ex.Message);
        }
    }
}
