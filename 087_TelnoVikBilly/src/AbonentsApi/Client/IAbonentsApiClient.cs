/*
 * Describes the operations of the billing abonents API: creating, reading and searching abonents,
 * listing requisite types, finding or creating the abonent of a user or an organization, and
 * registering or attaching accounts for a product.
 */
using System;
using System.Threading.Tasks;
using TelnoVik.Billy.Billing.AbonentsApi.Models.V1;
using TelnoVik.Billy.Billing.AbonentsApi.Models.V1.Forms;

namespace TelnoVik.Billy.AbonentsApi.Client;

public interface IAbonentsApiClient
{
    Task<ApiResult> CreateAsync(Guid abonentId, AbonentUpdateForm abonent);
    Task<ApiResult<Abonent>> GetAsync(Guid abonentId);
    Task<ApiResult<Abonent[]>> SearchAsync(SearchForm searchForm);
    Task<ApiResult<RequisiteType[]>> GetRequisiteTypesAsync();
    /// <summary>
    /// These two methods return the abonent itself rather than an ApiResult.
    /// </summary>
    Task<Abonent> FindOrCreatePhysicalPersonAsync(Guid userId);
    Task<Abonent> FindOrCreateKzLegalEntityAsync(Guid organizationId);
    Task<ApiResult<Guid[]>> GetOrRegisterAccountsAsync(Guid abonentId, string productId);
    Task<ApiResult> AddAccountToAbonentAsync(Guid abonentId, Guid accountId, string productId);
}
