/*
 * HTTP client for abonent resources under one base path. Each method builds a network command
 * through the injected factory, applies the shared timeout, sends it and turns the outcome into an
 * OrdersApiResult via the serializer extensions. Creation also returns the Location header, and
 * one POST reads or registers the accounts an abonent holds for a product.
 */
using System;
using System.Threading.Tasks;

using TelnoVik.Billy.Billing.OrdersApi.Models.V0.Abonents;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Extensions;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;
using TelnoVik.Billy.OrdersApi.Client.Helpers;

using AbonentModel = TelnoVik.Billy.Billing.OrdersApi.Models.V0.Abonents.Abonent;

namespace TelnoVik.Billy.OrdersApi.Client.Abonent;

public class AbonentClient : IAbonentClient
{
    /// <summary>
    /// Factory, serializer and timeout are stored as given and shared by every request this client
    /// sends.
    /// </summary>
    public AbonentClient(
        INetworkCommandFactory networkCommandFactory,
        ISerializer serializer,
        int requestTimeoutMills)
    {
        this.networkCommandFactory = networkCommandFactory;
        this.serializer = serializer;
        this.requestTimeoutMills = requestTimeoutMills;
    }

    /// <summary>
    /// Returns the parsed abonent together with the Location header; the null-conditional access
    /// yields null when the response value is null. Only this request sets the Sequential3 strategy
    /// and uses SendAndGetNetworkResponseAsync, whose full response gives access to headers.
    /// </summary>
    public async Task<(OrdersApiResult<AbonentModel>, string)> CreateAsync(AbonentCreateForm abonent)
    {
        var networkResponse = await networkCommandFactory.CreatePost(baseUrlPart, serializer.Accept)
                                                         .SetTimeout(requestTimeoutMills)
                                                         .SetBody(serializer.Serialize(abonent), serializer.ContentType)
                                                         .SetRequestStrategy(Vostok.Clusterclient.Core.Strategies.Strategy.Sequential3)
                                                         .Build()
                                                         .SendAndGetNetworkResponseAsync()
                                                         .ConfigureAwait(false);

        var value = serializer.SafeParseResponse<AbonentModel>(networkResponse);
        var location = networkResponse.Value?.Headers.Get("Location");
        return (value, location);
    }

    /// <summary>
    /// All filters are optional; each of inn, kpp, accountId and requisiteId goes through
    /// TryAddNullableQueryParameter, so an omitted search form or id reaches it as null.
    /// </summary>
    public async Task<OrdersApiResult<AbonentModel[]>> GetAsync(InnKppSearchForm innKppSearchForm = null, Guid? accountId = null, Guid? requisiteId = null)
    {
        var result = await networkCommandFactory
                           .CreateGet(baseUrlPart, serializer.Accept)
                           .SetTimeout(requestTimeoutMills)
                           .TryAddNullableQueryParameter("inn", innKppSearchForm?.Inn)
                           .TryAddNullableQueryParameter("kpp", innKppSearchForm?.Kpp)
                           .TryAddNullableQueryParameter("accountId", accountId)
                           .TryAddNullableQueryParameter("requisiteId", requisiteId)
                           .Build()
                           .SendAsync()
                           .ConfigureAwait(false);

        return serializer.SafeParseResponse<AbonentModel[]>(result);
    }

    /// <summary>
    /// Looks up one abonent by putting its id in the path.
    /// </summary>
    public async Task<OrdersApiResult<AbonentModel>> GetByIdAsync(Guid abonentId)
    {
        var result = await networkCommandFactory
                           .CreateGet($"{baseUrlPart}/{abonentId}", serializer.Accept)
                           .SetTimeout(requestTimeoutMills)
                           .Build()
                           .SendAsync()
                           .ConfigureAwait(false);

        return serializer.SafeParseResponse<AbonentModel>(result);
    }

    /// <summary>
    /// Sends productId and accountId as an anonymous object, so the serialized field names follow
    /// those parameter names; the result carries only status, with no body.
    /// </summary>
    public async Task<OrdersApiResult> LinkBillToAbonentAsync(Guid abonentId, string productId, Guid accountId)
    {
        var result = await networkCommandFactory
                           .CreatePost($"{baseUrlPart}/{abonentId}/accounts", serializer.Accept)
                           .SetTimeout(requestTimeoutMills)
                           .SetBody(serializer.Serialize(new { productId, accountId }), serializer.ContentType)
                           .Build()
                           .SendAsync()
                           .ConfigureAwait(false);

        return serializer.SafeParseResponse(result);
    }

    /// <summary>
    /// Uses POST with no body; both the abonent id and the product id travel in the path, and the
    /// reply is parsed as AbonentAccounts.
    /// </summary>
    public async Task<OrdersApiResult<AbonentAccounts>> GetOrRegisterBillsByAbonentAndProduct(Guid abonentId, string productId)
    {
        var result = await networkCommandFactory
                           .CreatePost($"{baseUrlPart}/{abonentId}/accounts/{productId}", serializer.Accept)
                           .SetTimeout(requestTimeoutMills)
                           .Build()
                           .SendAsync()
                           .ConfigureAwait(false);

        return serializer.SafeParseResponse<AbonentAccounts>(result);
    }

    /// <summary>
    /// The path is written out in full rather than built from baseUrlPart, so it must be kept in
    /// step with that constant by hand.
    /// </summary>
    public async Task<OrdersApiResult<string[]>> GetProductsThatSupportRegistration()
    {
        var result = await networkCommandFactory
                           .CreateGet("abonents/v0/abonents/ProductsSupportsRegistration", serializer.Accept)
                           .SetTimeout(requestTimeoutMills)
                           .Build()
                           .SendAsync()
                           .ConfigureAwait(false);

        return serializer.SafeParseResponse<string[]>(result);
    }

    /// <summary>
    /// Relative path shared by most requests here; ids and sub-resources are appended after a
    /// slash.
    /// </summary>
    private const string baseUrlPart = "abonents/v0/abonents";
    private readonly INetworkCommandFactory networkCommandFactory;
    /// <summary>
    /// Passed to SetTimeout on every request.
    /// </summary>
    private readonly int requestTimeoutMills;
    private readonly ISerializer serializer;
}
