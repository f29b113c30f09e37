/*
 * For international domains, switches off transcribing, SIP and corporate telephony; other domains
 * pass through untouched, and the method completes synchronously.
 */
using System.Threading.Tasks;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Services.DomainEnrichers
{
    public class InternationalFeaturesDomainEnricher : IDomainEnricher
    {
        public Task EnrichAsync(UserDomain domain)
        {
            if (domain.IsInternational)
            {
                // Transcribing is dereferenced directly, unlike Sip and CorpTelephony, which are
                // skipped when null.
                domain.Features.Transcribing.SetAvailable(false);
                domain.Features.Sip?.SetAvailable(false);
                domain.Features.CorpTelephony?.SetAvailable(false);
            }

            return Task.CompletedTask;
        }
    }
}
