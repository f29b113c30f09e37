/*
 * Builds a user domain's future features by starting from default features and passing that one
 * object through every injected enricher.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.UserDomains.Services.DomainEnrichers;

// ReSharper disable InconsistentlySynchronizedField
// ReSharper disable InconsistentNaming

namespace TelnoVik.Talk.Platform.UserDomains.Services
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
            // Each enricher is awaited before the next starts, in the enumeration's order; with no
            // enrichers the defaults are returned unchanged.
            foreach (var domainEnricher in _domainEnrichers)
                await domainEnricher.EnrichFutureFeatures(domain, result);
            return result;
        }

        private readonly IEnumerable<IDomainEnricher> _domainEnrichers;
    }
}
