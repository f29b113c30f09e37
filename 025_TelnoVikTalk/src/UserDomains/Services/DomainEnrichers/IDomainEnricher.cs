/*
 * Adds data to a loaded domain and computes its upcoming features into a separate object.
 */
using System.Threading.Tasks;

using TelnoVik.Talk.UserDomains.Domain;

namespace TelnoVik.Talk.UserDomains.Services.DomainEnrichers
{
    public interface IDomainEnricher
    {
        Task EnrichAsync(UserDomain domain);

        Task EnrichFutureFeatures(UserDomain domain, DomainFeatures resultFeatures);
    }
}
