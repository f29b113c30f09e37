/*
 * Precalculates prices by splitting a request's positions into batches, posting each batch to
 * "orders/v3/pcat/precalculate", and merging the answers into one PrecalculatedResponse.
 * GetSettingsByKey reads two limits from cluster configuration: the maximum number of positions
 * accepted and the batch size. Each limit falls back to a constant when the key is absent or not
 * an integer. Batches are sent one after another, and every response is collected before any
 * status is checked. If a batch failed, the first failing status and error are returned; otherwise
 * the price zone and payer come from the first batch and the positions are concatenated in batch
 * order.
 */
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;
using TelnoVik.Billy.OrdersApi.Client.Helpers;
using Vostok.ClusterConfig.Client.Abstractions;
using Vostok.Clusterclient.Core.Strategies;
using TelnoVik.Billy.Billing.OrdersApi.Models;
using TelnoVik.Billy.Billing.OrdersApi.Models.V3.ProductCatalog.Precalculate;

namespace TelnoVik.Billy.OrdersApi.Client.V3.ProductCatalog;

public class ProductCatalogClient : IProductCatalogClient
{
    private const string baseUrlPart = "orders/v3/pcat";
    /// <summary>
    /// Fallback limit on the total positions accepted in one Precalculate call.
    /// </summary>
    private const int defaultPositionsInRequestInPrecalculate = 1000;
    /// <summary>
    /// Fallback number of positions per outgoing request.
    /// </summary>
    private const int defaultBatchSize = 20;

    private readonly INetworkCommandFactory networkCommandFactory;
    private readonly int requestTimeoutMilliseconds;
    private readonly ISerializer serializer;
    private readonly IClusterConfigClient clusterConfigClient;

    public ProductCatalogClient(INetworkCommandFactory networkCommandFactory,
        ISerializer serializer,
        IClusterConfigClient clusterConfigClient,
        int requestTimeoutMilliseconds)
    {
        this.networkCommandFactory = networkCommandFactory;
        this.serializer = serializer;
        this.requestTimeoutMilliseconds = requestTimeoutMilliseconds;
        this.clusterConfigClient = clusterConfigClient;
    }

    public async Task<OrdersApiResult<PrecalculatedResponse, OrdersApiBaseError>> Precalculate(
        PrecalculateRequest request)
    {
        // Oversized requests are rejected with BadRequest before any network call. With the
        // default limit, 1000 positions pass and 1001 are refused.
        var maxPositionsInRequest = GetSettingsByKey("billing/OrdersApi/MaxPositionsInRequestInPrecalculate")
                                    ?? defaultPositionsInRequestInPrecalculate;

        if (request.Positions.Length > maxPositionsInRequest)
            return OrdersApiResult<PrecalculatedResponse, OrdersApiBaseError>.Failure(
                System.Net.HttpStatusCode.BadRequest,
                new TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors.BadRequest("Превышено максимальное количество запросов на расчет. " +
                                                                                  $"Ограничение {maxPositionsInRequest} запросов."));

        // Must be at least 1, because Chunk throws ArgumentOutOfRangeException otherwise. With a
        // size of 20, 45 positions become three requests of 20, 20 and 5.
        var batchSize = GetSettingsByKey("billing/OrdersApi/MaxTariffsInRequestInPrecalculate")
                        ?? defaultBatchSize;

        var batches = request.Positions.Chunk(batchSize).ToArray();
        var responses = new List<OrdersApiResult<PrecalculatedResponse, OrdersApiBaseError>>();
        foreach (var positions in batches)
        {
            // Every batch carries the original Payer and Configurations unchanged, so only the
            // positions differ between requests.
            var preCalculate = new PrecalculateRequest
            {
                Payer = request.Payer,
                Configurations = request.Configurations,
                Positions = positions
            };
            var queryResponse = await networkCommandFactory.CreatePost(baseUrlPart + "/precalculate", serializer.Accept)
                .SetBody(serializer.Serialize(preCalculate), serializer.ContentType)
                .SetTimeout(requestTimeoutMilliseconds)
                .SetRequestStrategy(Strategy.Forking2)
                .Build()
                .SendAndGetRawNetworkResponseAsync()
                .ConfigureAwait(false);
            var response =
                serializer.SafeParseResponseWithErrorModels<PrecalculatedResponse>(queryResponse);
            responses.Add(response);
        }

        var priceZoneResponse = responses.Select(x => x.Value).ToArray();
        // A failing batch does not stop later batches from being sent; only the first non-OK
        // response's status and error are reported.
        if (responses.Any(x => x.HttpStatusCode != System.Net.HttpStatusCode.OK))
            return OrdersApiResult<PrecalculatedResponse, OrdersApiBaseError>.Failure(
                responses.First(x => x.HttpStatusCode != System.Net.HttpStatusCode.OK).HttpStatusCode,
                responses.First(x => x.HttpStatusCode != System.Net.HttpStatusCode.OK).Error);
            
        // With every batch OK, the price zone and payer are taken from the first batch only, and
        // each batch's positions are appended in batch order.
        return OrdersApiResult<PrecalculatedResponse, OrdersApiBaseError>.Ok(
            System.Net.HttpStatusCode.OK,
            new PrecalculatedResponse
            {
                SelectedPriceZone = priceZoneResponse.FirstOrDefault()?.SelectedPriceZone ?? new PriceZoneResponse(),
                Payer = priceZoneResponse.FirstOrDefault()?.Payer ?? new PayerResponse(),
                Positions = priceZoneResponse.Where(x => x != null!).SelectMany(x => x.Positions).ToArray()!
            });
    }

    /// <summary>
    /// Takes the flattened settings node for the key and expects at most one value entry, since
    /// SingleOrDefault throws on more. It returns that entry's first string parsed as an int, or
    /// null when the key is missing or the value is not an integer.
    /// </summary>
    private int? GetSettingsByKey(string key)
    {
        var value = clusterConfigClient
            .Get(key)
            .Flatten()
            .Values
            .SingleOrDefault()
            ?.FirstOrDefault();
        return value != null && int.TryParse(value, out var result) ? result : null;
    }
}
