/*
 * Contract for looking up one tariff, either by its named id as of a given date or by its id.
 */
using System.Threading.Tasks;

using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;

namespace TelnoVik.Talk.Platform.Billing.Tariffs.Services;

public interface ICachedTariffsService
{
    Task<Tariff> GetTariffByNamedId(string namedId, DateTime onDate);
    Task<Tariff> GetTariffById(string id);
}
