// Stand-in for the licensing service's own ServiceStatus model, which is not part of this program.
namespace RENLANEX.License.LicensingService.Models
{
    /// <summary>
    /// The state a licensing-center answer carries in LicenseOperator.Status.
    /// </summary>
    public enum ServiceStatus
    {
        Success,
        UpdateFailedOrPass,
        Refused
    }
}
