/*
 * Reads bills by id or by payer, and lists the tariffs available either for a subscriber and
 * category or for a bill.
 */
using System;
using System.Threading.Tasks;

using TelnoVik.Billy.Billing.OrdersApi.Models.V0.Bills;
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.Tariffs;

namespace TelnoVik.Billy.OrdersApi.Client.Bill
{
    public interface IBillClient
    {
        Task<OrdersApiResult<Billing.OrdersApi.Models.V0.Bills.Bill>> GetBillByIdAsync(Guid id);
        /// <summary>
        /// In both tariff lookups getAll is false unless the caller passes true.
        /// </summary>
        Task<OrdersApiResult<BillTariffs>> GetTariffsByAbonentAsync(Guid abonentId, AbonentCategory abonentCategory, bool getAll = false);
        Task<OrdersApiResult<BillTariffs>> GetTariffsByBillAsync(Guid billId, bool getAll = false);
        /// <summary>
        /// Takes the payer's subscriber id, not a bill id.
        /// </summary>
        Task<OrdersApiResult<Billing.OrdersApi.Models.V0.Bills.Bill[]>> GetBillsByPayerAbonentIdAsync(Guid payerId);
    }
}
