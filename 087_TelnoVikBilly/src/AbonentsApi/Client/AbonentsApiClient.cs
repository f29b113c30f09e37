/*
 * Typed HTTP client for the abonents service: each public method builds one request under the
 * "abonents/v1" prefix through the network command factory, applies the constructor's timeout,
 * sends it, and turns the response into an ApiResult with the serializer. The factory, serializer
 * and timeout are set once in the constructor and shared by every call. The two find-or-create
 * methods run several of these calls in a fixed order: search, look up requisite types, create,
 * then read back. Those methods return a plain Abonent and throw where the other methods return an
 * ApiResult.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Newtonsoft.Json;
using TelnoVik.Billy.Billing.AbonentsApi.Models.V1;
using TelnoVik.Billy.Billing.AbonentsApi.Models.V1.Forms;
using TelnoVik.Billy.Core.UI.ApiClientFoundation;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;
using Vostok.Clusterclient.Core.Model;

namespace TelnoVik.Billy.AbonentsApi.Client;

[PublicAPI]
public class AbonentsApiClient : IAbonentsApiClient
{
    /// <summary>
    /// The timeout is cast to whole milliseconds on every request, so one minute becomes 60000 and
    /// any fractional millisecond is dropped.
    /// </summary>
    public AbonentsApiClient(NetworkCommandFactory networkCommandFactory, ISerializer serializer, TimeSpan requestTimeout)
    {
        this.networkCommandFactory = networkCommandFactory;
        this.serializer = serializer;
        this.requestTimeout = requestTimeout;
    }

    /// <summary>
    /// PUT to a caller-chosen id, so creation is addressed by that id. Unlike the other requests
    /// here, this one sets the Sequential3 request strategy and is sent with SendAsync.
    /// </summary>
    public async Task<ApiResult> CreateAsync(Guid abonentId, AbonentUpdateForm abonent)
    {
        var networkResult = await networkCommandFactory
                                  .CreatePut($"{baseUrlPart}/abonents/{abonentId}", serializer.Accept)
                                  .SetTimeout((int)requestTimeout.TotalMilliseconds)
                                  .SetBody(serializer.Serialize(abonent), serializer.ContentType)
                                  .SetRequestStrategy(Vostok.Clusterclient.Core.Strategies.Strategy.Sequential3)
                                  .Build()
                                  .SendAsync();

        return serializer.SafeParseResponse(networkResult);
    }

    public async Task<ApiResult<Abonent>> GetAsync(Guid abonentId)
    {
        var networkResult = await networkCommandFactory
                                  .CreateGet($"{baseUrlPart}/abonents/{abonentId}", serializer.Accept)
                                  .SetTimeout((int)requestTimeout.TotalMilliseconds)
                                  .Build()
                                  .SendAndGetNetworkResponseAsync();

        return serializer.SafeParseResponse<Abonent>(networkResult);
    }

    /// <summary>
    /// The result is an array that can be empty; FindOrCreateAbonent decides what to do from its
    /// length.
    /// </summary>
    public async Task<ApiResult<Abonent[]>> SearchAsync(SearchForm searchForm)
    {
        var networkResult = await networkCommandFactory
                                  .CreatePost(baseUrlPart + "/abonents/search", serializer.Accept)
                                  .SetBody(serializer.Serialize(searchForm), serializer.ContentType)
                                  .SetTimeout((int)requestTimeout.TotalMilliseconds)
                                  .Build()
                                  .SendAndGetNetworkResponseAsync();

        return serializer.SafeParseResponse<Abonent[]>(networkResult);
    }

    public async Task<ApiResult<RequisiteType[]>> GetRequisiteTypesAsync()
    {
        var networkResult = await networkCommandFactory
                                  .CreateGet(baseUrlPart + "/requisitetypes", serializer.Accept)
                                  .SetTimeout((int)requestTimeout.TotalMilliseconds)
                                  .Build()
                                  .SendAndGetNetworkResponseAsync();

        return serializer.SafeParseResponse<RequisiteType[]>(networkResult);
    }

    /// <summary>
    /// Searches by user id only, so creation takes the UserId branch with the PhysicalPerson type.
    /// </summary>
    public Task<Abonent> FindOrCreatePhysicalPersonAsync(Guid userId)
    {
        return FindOrCreateAbonent(new SearchForm {UserId = userId}, RequisiteType.PhysicalPerson);
    }

    /// <summary>
    /// Searches by organization id only, so creation takes the OrganizationId branch with the
    /// KzLegalEntity type.
    /// </summary>
    public Task<Abonent> FindOrCreateKzLegalEntityAsync(Guid organizationId)
    {
        return FindOrCreateAbonent(new SearchForm {OrganizationId = organizationId}, RequisiteType.KzLegalEntity);
    }

    public async Task<ApiResult<Guid[]>> GetOrRegisterAccountsAsync(Guid abonentId, string productId)
    {
        // productId goes into the query string under the name "productId" taken from nameof, and
        // the POST has no body.
        var networkResult = await networkCommandFactory.CreatePost(baseUrlPart + $"/abonents/{abonentId}/accounts/search-or-register", serializer.Accept)
                                                       .AddQueryParameter(nameof(productId), productId)
                                                       .SetTimeout((int)requestTimeout.TotalMilliseconds)
                                                       .Build()
                                                       .SendAndGetRawNetworkResponseAsync();

        return serializer.SafeParseResponse<Guid[]>(networkResult);
    }

    public async Task<ApiResult> AddAccountToAbonentAsync(Guid abonentId, Guid accountId, string productId)
    {
        var networkResult = await networkCommandFactory.CreatePost(baseUrlPart + $"/abonents/{abonentId}/accounts/{accountId}/link-to", serializer.Accept)
                                                       .AddQueryParameter(nameof(productId), productId)
                                                       .SetTimeout((int)requestTimeout.TotalMilliseconds)
                                                       .Build()
                                                       .SendAndGetRawNetworkResponseAsync();

        return serializer.SafeParseResponse(networkResult);
    }

    /// <summary>
    /// Search first, create only when nothing is found. A failed search throws rather than
    /// falling through to creation. Two or more matches throw rather than picking one.
    /// </summary>
    private async Task<Abonent> FindOrCreateAbonent(SearchForm searchForm, string requisiteTypeName)
    {
        var searchResult = await SearchAsync(searchForm);
        if(searchResult.Success)
        {
            // The null-forgiving operator assumes that a successful search always carries an
            // array. A length of 0 matches no case and falls through to creation below.
            switch(searchResult.Value!.Length)
            {
            case 1:
                return searchResult.Value.First();

            case > 1:
                throw new AbonentsApiClientException("Нашли несколько абонентов по запросу: " + JsonConvert.SerializeObject(searchForm));
            }
        }
        else
            throw new AbonentsApiClientException("Не удалось выполнить поиск абонентов по запросу: " + JsonConvert.SerializeObject(searchForm));

        var availableRequisiteTypes = await GetRequisiteTypesAsync();
        // Types are fetched on every creation and matched on Name by ordinal, case-sensitive
        // string equality with one of the RequisiteType constants.
        var requisiteType = availableRequisiteTypes.EnsuredValue.FirstOrDefault(x => x.Name == requisiteTypeName);
        if(requisiteType == null)
            throw new AbonentsApiClientException("Не найден тип реквизитов " + requisiteTypeName);

        // The id is generated here so that the new abonent can be read back by it afterwards. The
        // requisites arms are tried in order: OrganizationId wins over UserId, so a form with both
        // yields KzLegalEntity requisites. For example, FindOrCreatePhysicalPersonAsync sets only
        // UserId, so the second arm builds PhysicalPerson requisites holding that UserId and the
        // PhysicalPerson type id. The Inn/RequisiteId arm is never reached from this class's
        // wrappers, which never set Inn. Any other form yields only the type id.
        var abonentId = Guid.NewGuid();
        (await CreateAsync(
            abonentId,
            new AbonentUpdateForm
                {
                    Requisites = searchForm switch
                        {
                            {OrganizationId: not null} => new RequisitesForm {RequisiteTypeId = requisiteType.Id, KzLegalEntity = new KzLegalEntityRequisitesForm {OrganizationId = searchForm.OrganizationId.Value}},
                            {UserId: not null} => new RequisitesForm {RequisiteTypeId = requisiteType.Id, PhysicalPerson = new PhysicalPersonRequisitesForm {UserId = searchForm.UserId.Value}},
                            {Inn: not null, RequisiteId: not null} => requisiteType.Name switch
                                {
                                    RequisiteType.LegalEntity => new RequisitesForm {RequisiteTypeId = requisiteType.Id, LegalEntity = new LegalEntityRequisitesForm {Inn = searchForm.Inn, Kpp = searchForm.Kpp}},
                                    RequisiteType.IndividualBusinessman => new RequisitesForm {RequisiteTypeId = requisiteType.Id, IndividualBusinessman = new IndividualBusinessmanRequisitesForm {Inn = searchForm.Inn}},
                                    RequisiteType.PhysicalPerson => new RequisitesForm {RequisiteTypeId = requisiteType.Id, PhysicalPerson = new PhysicalPersonRequisitesForm {Inn = searchForm.Inn}},
                                    _ => new RequisitesForm {RequisiteTypeId = requisiteType.Id}
                                },
                            _ => new RequisitesForm {RequisiteTypeId = requisiteType.Id}
                        }
                }
        )).EnsureSuccess();

        // The abonent is fetched rather than built locally, so the caller gets the service's view,
        // including Accounts.
        return (await GetAsync(abonentId)).EnsuredValue;
    }

    /// <summary>
    /// Relative prefix with no leading slash, shared by every request path.
    /// </summary>
    private const string baseUrlPart = "abonents/v1";
    private readonly NetworkCommandFactory networkCommandFactory;
    private readonly TimeSpan requestTimeout;
    private readonly ISerializer serializer;
}
