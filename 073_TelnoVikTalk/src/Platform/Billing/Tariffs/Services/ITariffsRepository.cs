/*
 * Contract for loading the stored tariffs in one asynchronous call.
 */
using System.Threading.Tasks;

using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;

namespace TelnoVik.Talk.Platform.Billing.Tariffs.Services;

public interface ITariffsRepository
{
    Task<List<Tariff>> GetAllTariffsAsync();
}
