/*
 * Implements the domain enricher contract by leaving the domain untouched and returning an already
 * completed task.
 */
using System.Threading.Tasks;

using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Services.DomainEnrichers
{
    public class NoopDomainEnricher : IDomainEnricher
    {
        public Task EnrichAsync(UserDomain domain)
        {
            return Task.CompletedTask;
        }
    }
}
