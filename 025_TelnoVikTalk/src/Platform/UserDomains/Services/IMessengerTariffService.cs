/*
 * Asynchronously returns the messenger feature model for a given domain.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Services;

public interface IMessengerTariffService
{
    Task<DomainEnrichers.MessengerFeatureModel> GetFeature(Domain.UserDomain domain);
}
