// Written for the build: the DLP requirement check that the event senders call was not shipped.
using System.Threading.Tasks;
using TelnoVik.Talk.Dlp.Common.Models;

namespace TelnoVik.Talk.Dlp.Common.Services
{
    /// <summary>
    /// Tells whether a domain's DLP settings want events of the given type.
    /// </summary>
    public interface IDlpRequirementChecker
    {
        Task<DlpSendRequirement> Check(string domainId, DlpEventType eventType);
    }
}
