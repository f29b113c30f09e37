/*
 * Declares one asynchronous operation over a UserDomain that returns only a Task.
 */
using System.Threading.Tasks;

namespace TelnoVik.Talk.Platform.UserDomains.Services.DomainEnrichers
{
    public interface IDomainEnricher
    {
        Task EnrichAsync(Domain.UserDomain domain);
    }
}
