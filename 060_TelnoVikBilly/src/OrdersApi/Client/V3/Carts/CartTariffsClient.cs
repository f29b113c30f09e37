/*
 * Adds, removes and edits tariffs in a cart through version 3 of the carts endpoints. All three
 * methods call the same path, orders/v3/carts/{cartId}/tariffs, and differ only in HTTP verb
 * (POST, DELETE, PUT) and body type. Each one sends with the Sequential1 strategy and takes the
 * raw network response. It then parses the response with SafeParseResponseWithErrorModels, so the
 * result carries OrdersApiBaseError as its error type.
 */
using System;
using System.Threading.Tasks;
using JetBrains.Annotations;
using TelnoVik.Billy.Billing.OrdersApi.Models;
using TelnoVik.Billy.Billing.OrdersApi.Models.V3.Carts;

using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;
using TelnoVik.Billy.OrdersApi.Client.Helpers;

namespace TelnoVik.Billy.OrdersApi.Client.V3.Carts;

/// <inheritdoc />
[PublicAPI]
public class CartTariffsClient : ICartTariffsClient
{
    /// <summary>
    /// cartId is appended to this prefix in Guid's default hyphenated form.
    /// </summary>
    private const string baseUrlPart = "orders/v3/carts";
    private readonly INetworkCommandFactory networkCommandFactory;
    private readonly ISerializer serializer;
    private readonly int requestTimeoutMilliseconds;

    /// <param name="networkCommandFactory">Фабрика сетевых команд</param>
    /// <param name="serializer">Реализация сериализатора</param>
    /// <param name="requestTimeoutMilliseconds">Таймаут запроса в миллисекундах</param>
    public CartTariffsClient(INetworkCommandFactory networkCommandFactory, ISerializer serializer,
        int requestTimeoutMilliseconds)
    {
        this.networkCommandFactory = networkCommandFactory;
        this.serializer = serializer;
        this.requestTimeoutMilliseconds = requestTimeoutMilliseconds;
    }

    public async Task<OrdersApiResult<AddTariffsToCartResponse, OrdersApiBaseError>>
        AddTariffAsync(
            Guid cartId,
            AddTariffToCartRequest addTariffToCartRequest)
    {
        // Adding uses POST while editing uses PUT on the same path. The body here is a single
        // request object, not an array.
        var response = await networkCommandFactory.CreatePost($"{baseUrlPart}/{cartId}/tariffs", serializer.Accept)
            .SetBody(serializer.Serialize(addTariffToCartRequest), serializer.ContentType)
            .SetTimeout(requestTimeoutMilliseconds)
            .SetRequestStrategy(Vostok.Clusterclient.Core.Strategies.Strategy.Sequential1)
            .Build()
            .SendAndGetRawNetworkResponseAsync()
            .ConfigureAwait(false);

        return serializer.SafeParseResponseWithErrorModels<AddTariffsToCartResponse>(response);
    }

    public async Task<OrdersApiResult<DeleteTariffsFromCartResponse, OrdersApiBaseError>>
        DeleteTariffsAsync(
            Guid cartId,
            DeleteTariffsFromCartRequest deleteRequest)
    {
        // This DELETE carries a serialized body naming what to remove; the cart id in the path
        // alone does not say which tariffs go.
        var response = await networkCommandFactory.CreateDelete($"{baseUrlPart}/{cartId}/tariffs", serializer.Accept)
            .SetBody(serializer.Serialize(deleteRequest), serializer.ContentType)
            .SetTimeout(requestTimeoutMilliseconds)
            .SetRequestStrategy(Vostok.Clusterclient.Core.Strategies.Strategy.Sequential1)
            .Build()
            .SendAndGetRawNetworkResponseAsync()
            .ConfigureAwait(false);

        return serializer.SafeParseResponseWithErrorModels<DeleteTariffsFromCartResponse>(response);
    }

    public async Task<OrdersApiResult<EditTariffsInCartResponse, OrdersApiBaseError>>
        EditTariffsAsync(
            Guid cartId,
            EditTariffInCartRequest[] editRequest)
    {
        // Edits are sent as one serialized array, so several tariffs can change in a single PUT.
        // An empty array is still sent.
        var response = await networkCommandFactory.CreatePut($"{baseUrlPart}/{cartId}/tariffs", serializer.Accept)
            .SetBody(serializer.Serialize(editRequest), serializer.ContentType)
            .SetTimeout(requestTimeoutMilliseconds)
            .SetRequestStrategy(Vostok.Clusterclient.Core.Strategies.Strategy.Sequential1)
            .Build()
            .SendAndGetRawNetworkResponseAsync()
            .ConfigureAwait(false);

        return serializer.SafeParseResponseWithErrorModels<EditTariffsInCartResponse>(response);
    }
}
