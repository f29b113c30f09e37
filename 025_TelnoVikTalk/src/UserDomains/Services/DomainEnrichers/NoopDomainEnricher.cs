/*
 * Implements the enricher contract with both methods finishing at once, so the domain and any
 * passed features stay unchanged.
 */
using System.Threading.Tasks;

using TelnoVik.Talk.UserDomains.Domain;

namespace TelnoVik.Talk.UserDomains.Services.DomainEnrichers;

public class NoopDomainEnricher : IDomainEnricher
{
    public Task EnrichAsync(UserDomain domain)
    {
        return Task.CompletedTask;
    }

    public Task EnrichFutureFeatures(UserDomain domain, DomainFeatures resultFeatures)
    {
        return Task.CompletedTask;
    }
}
