/*
 * Declares lookups of one tariff, either by named id as of a given date or by id.
 */
using System;
using System.Threading.Tasks;

using TelnoVik.Talk.Billing.Tariffs.Domain;

namespace TelnoVik.Talk.Billing.Tariffs.Services
{
    public interface ICachedTariffsService
    {
        Task<Tariff> GetTariffByNamedId(string namedId, DateTime onDate);

        Task<Tariff> GetTariffById(string id);
    }
}
