/*
 * Contract returning, as a list, the tariffs an implementation treats as valid.
 */
using System.Threading.Tasks;

using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;

namespace TelnoVik.Talk.Platform.Billing.Tariffs.Services;

public interface ITariffsService
{
    Task<List<Tariff>> GetAllValidTariffs();
}
