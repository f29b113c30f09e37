/*
 * Client operations on subscribers: create one, search, fetch by id, link a bill to one, get or
 * register its bills for a product, and list products that support registration.
 */
using System;
using System.Threading.Tasks;

using TelnoVik.Billy.Billing.OrdersApi.Models.V0.Abonents;

namespace TelnoVik.Billy.OrdersApi.Client.Abonent
{
    public interface IAbonentClient
    {
        /// <summary>
        /// Creation is the only call that also returns a trace identifier with its result.
        /// </summary>
        Task<(OrdersApiResult<Billing.OrdersApi.Models.V0.Abonents.Abonent> result, string traceId)> CreateAsync(AbonentCreateForm abonent);
        /// <summary>
        /// Every search filter defaults to null, so a caller can pass any subset of them.
        /// </summary>
        Task<OrdersApiResult<Billing.OrdersApi.Models.V0.Abonents.Abonent[]>> GetAsync(InnKppSearchForm innKppSearchForm = null, Guid? accountId = null, Guid? requisitesId = null);
        Task<OrdersApiResult<Billing.OrdersApi.Models.V0.Abonents.Abonent>> GetByIdAsync(Guid abonentId);
        Task<OrdersApiResult> LinkBillToAbonentAsync(Guid abonentId, string productId, Guid accountId);
        public Task<OrdersApiResult<AbonentAccounts>> GetOrRegisterBillsByAbonentAndProduct(Guid abonentId, string productId);
        Task<OrdersApiResult<string[]>> GetProductsThatSupportRegistration();
    }
}
