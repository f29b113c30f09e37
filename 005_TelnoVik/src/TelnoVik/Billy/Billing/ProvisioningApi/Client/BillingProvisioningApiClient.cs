/*
 * Wraps the provisioning endpoints for refunds, operators and goods. Each method builds a request
 * through the network command factory, sends it with the given timeout and hands the outcome to
 * ParseResult. Only successful responses are deserialized into the DTO. Failures keep the status
 * code and error text, so callers can inspect them or use EnsuredValue to throw.
 */
using System.Net;
using TelnoVik.Billy.Billing.ProvisioningApi.Models;
using TelnoVik.Billy.Core.UI.ApiClientFoundation;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;

namespace TelnoVik.Billy.Billing.ProvisioningApi.Client;

public class BillingProvisioningApiClient : IBillingProvisioningApiClient
{
    public BillingProvisioningApiClient(INetworkCommandFactory networkCommandFactory, ISerializer serializer)
    {
        this.networkCommandFactory = networkCommandFactory;
        this.serializer = serializer;
    }

    /// <summary>
    /// Every method here defaults its timeout to 10000 and passes it to SetTimeout unchanged; the
    /// ids go straight into the path segments.
    /// </summary>
    public async Task<ProvisioningApiResult<RefundApiDto>> GetRefundAsync(Guid billId, int timeout = 10000)
    {
        var result = await networkCommandFactory
                           .CreateGet($"provisioning/bills/{billId}/refund", serializer.Accept)
                           .SetTimeout(timeout)
                           .Build()
                           .SendAsync()
                           .ConfigureAwait(false);

        return ParseResult<RefundApiDto>(result);
    }

    /// <summary>
    /// Both recipientId and productId become path segments, and the result carries only the
    /// operator id of the deal.
    /// </summary>
    public async Task<ProvisioningApiResult<DealApiDto>> GetOperatorAsync(Guid recipientId, string productId, int timeout = 10000)
    {
        var result = await networkCommandFactory
                           .CreateGet($"provisioning/recipients/{recipientId}/product/{productId}/operator", serializer.Accept)
                           .SetTimeout(timeout)
                           .Build()
                           .SendAsync()
                           .ConfigureAwait(false);

        return ParseResult<DealApiDto>(result);
    }

    public async Task<ProvisioningApiResult<GoodApiDto>> GetGoodContextAsync(Guid goodId, int timeout = 10000)
    {
        var result = await networkCommandFactory
                           .CreateGet($"provisioning/goods/{goodId}", serializer.Accept)
                           .SetTimeout(timeout)
                           .Build()
                           .SendAsync()
                           .ConfigureAwait(false);

        return ParseResult<GoodApiDto>(result);
    }

    /// <summary>
    /// Unlike the GET methods, the id list travels in a POST body. The same serializer encodes it
    /// and later parses the array response, and the content type is set to match it.
    /// </summary>
    public async Task<ProvisioningApiResult<GoodApiDto[]>> SelectGoodsContextAsync(Guid[] goodIds, int timeout = 10000)
    {
        var bytes = serializer.Serialize(goodIds);
        var result = await networkCommandFactory
                           .CreatePost("provisioning/goods/select", serializer.Accept)
                           .SetBody(bytes, serializer.ContentType)
                           .SetTimeout(timeout)
                           .Build()
                           .SendAsync()
                           .ConfigureAwait(false);

        return ParseResult<GoodApiDto[]>(result);
    }
    
	/// <summary>
	/// Goods for a bill and goods for an order come back in the same array shape as
	/// SelectGoodsContextAsync; the two calls differ only in the path prefix.
	/// </summary>
	public async Task<ProvisioningApiResult<GoodApiDto[]>> GetGoodsContextByBillIdAsync(Guid billId, int timeout = 10000)
	{
		var result = await networkCommandFactory
						   .CreateGet($"provisioning/bills/{billId}/goods/", serializer.Accept)
						   .SetTimeout(timeout)
						   .Build()
						   .SendAsync()
						   .ConfigureAwait(false);

		return ParseResult<GoodApiDto[]>(result);
	}

	public async Task<ProvisioningApiResult<GoodApiDto[]>> GetGoodsContextByOrderIdAsync(Guid orderId, int timeout = 10000)
	{
		var result = await networkCommandFactory
						   .CreateGet($"provisioning/orders/{orderId}/goods/", serializer.Accept)
						   .SetTimeout(timeout)
						   .Build()
						   .SendAsync()
						   .ConfigureAwait(false);

		return ParseResult<GoodApiDto[]>(result);
	}

    /// <summary>
    /// On success the body is deserialized into T and the status code is kept. On failure the body
    /// is not parsed: the status and error message are copied into a Failure result whose Value
    /// stays at its default.
    /// </summary>
    private ProvisioningApiResult<T> ParseResult<T>(OperationResult<byte[]> result) 
		=> result.Success 
			? ProvisioningApiResult<T>.Ok(serializer.Deserialize<T>(result.Value), result.HttpStatusCode) 
			: ProvisioningApiResult<T>.Failure(result.HttpStatusCode, result.ErrorMessage);

    private readonly INetworkCommandFactory networkCommandFactory;
    private readonly ISerializer serializer;
}
