/*
 * Declares an asynchronous query that returns the tariffs an implementation treats as valid.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using TelnoVik.Talk.Billing.Tariffs.Domain;

namespace TelnoVik.Talk.Billing.Tariffs.Services
{
    public interface ITariffsService
    {
        Task<List<Tariff>> GetAllValidTariffs();
    }
}
