/*
 * Declares an asynchronous call that produces a DomainFeatures value from a given UserDomain.
 */
using System.Threading.Tasks;

namespace TelnoVik.Talk.Platform.UserDomains.Services.DomainEnrichers
{
    public interface INewDomainFeaturesEnricher
    {
        Task<Domain.DomainFeatures> GetEnrichedFeatures(Domain.UserDomain domain);
    }
}
