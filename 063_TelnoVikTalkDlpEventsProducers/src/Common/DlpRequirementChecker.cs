// Written for the build: the DLP requirement check that the event senders call was not shipped.
using System.Threading.Tasks;
using TelnoVik.Talk.Dlp.Common.Models;
using TelnoVik.Talk.Platform.UserDomains.Services;

namespace TelnoVik.Talk.Dlp.Common.Services
{
    /// <summary>
    /// An event is wanted when the domain's DLP feature is configured and observes its type.
    /// </summary>
    public class DlpRequirementChecker : IDlpRequirementChecker
    {
        public DlpRequirementChecker(IDomainsCache domainsCache)
        {
            domainsCache_ = domainsCache;
        }

        public async Task<DlpSendRequirement> Check(string domainId, DlpEventType eventType)
        {
            var domain = await domainsCache_.Get(domainId);
            // The event types carry the values of the domain settings enum.
            var observedType = (Platform.UserDomains.Domain.DlpEventType)eventType;
            return new DlpSendRequirement(domain.Features.Dlp.AllowsSending(observedType));
        }

        private readonly IDomainsCache domainsCache_;
    }
}
