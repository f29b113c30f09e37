/*
 * Builds a domain's feature set. It starts from DomainFeatures.Default() and passes that single
 * object through every registered enricher in turn, awaiting each one before the next starts.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TelnoVik.Talk.UserDomains.Domain;
using TelnoVik.Talk.UserDomains.Services.DomainEnrichers;

namespace TelnoVik.Talk.UserDomains.Services
{
    public class FutureFeaturesMaker
    {
        public FutureFeaturesMaker(IEnumerable<IDomainEnricher> domainEnrichers)
        {
            _domainEnrichers = domainEnrichers;
        }

        public async Task<DomainFeatures> Make(UserDomain domain)
        {
            var result = DomainFeatures.Default();
            // All enrichers modify the same result object, so each one sees the changes made by
            // those before it.
            foreach (var enricher in _domainEnrichers)
                await enricher.EnrichFutureFeatures(domain, result);
            return result;
        }

        private readonly IEnumerable<IDomainEnricher> _domainEnrichers;
    }
}
