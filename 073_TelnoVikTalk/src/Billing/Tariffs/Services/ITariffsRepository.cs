/*
 * Declares an asynchronous load of all tariffs, returned as one list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using TelnoVik.Talk.Billing.Tariffs.Domain;

namespace TelnoVik.Talk.Billing.Tariffs.Services
{
    public interface ITariffsRepository
    {
        Task<List<Tariff>> GetAllTariffsAsync();
    }
}
