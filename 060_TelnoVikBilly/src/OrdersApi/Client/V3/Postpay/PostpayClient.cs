/*
 * Sends one postpay billing command per call. BillAsync packs its arguments into a
 * BillPostpayArgument, serializes it as the body of a POST to "orders/v3/postpay/bill", and parses
 * the raw response into a PostpayResult or an OrdersApiBaseError. Unlike the other clients, the
 * timeout is a fixed constant rather than a constructor argument.
 */
using TelnoVik.Billy.Billing.OrdersApi.Models;
using TelnoVik.Billy.Billing.OrdersApi.Models.V3.Postpay;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;
using TelnoVik.Billy.OrdersApi.Client.Helpers;

namespace TelnoVik.Billy.OrdersApi.Client.V3.Postpay;

/// <summary>
/// Класс, отвечающий за выполнение http запросов для постоплаты
/// </summary>
public class PostpayClient : IPostpayClient
{
    /// <summary>
    /// 150000 ms is 150 seconds, applied to every bill request; callers cannot change it through
    /// the constructor.
    /// </summary>
    private const int requestTimeoutMilliseconds = 150000;

    private const string baseUrlPart = "orders/v3/postpay/bill";

    private readonly INetworkCommandFactory networkCommandFactory;
    private readonly ISerializer serializer;

    /// <param name="networkCommandFactory">Вокстовый клиент, используемый для выполнения http запросов</param>
    /// <param name="serializer">Сериализатор</param>
    public PostpayClient(INetworkCommandFactory networkCommandFactory, ISerializer serializer)
    {
        this.networkCommandFactory = networkCommandFactory;
        this.serializer = serializer;
    }

    /// <summary>
    /// Выставляет счет по указанному артикулу до заданной даты окончания
    /// </summary>
    /// <param name="recipientId">ID получателя(арендатора)</param>
    /// <param name="productId">Артикул</param>
    /// <param name="exclusiveEndDate">Дата окончания счета</param>
    /// <param name="billId">Идентификатор счета</param>
    /// <param name="orderId">Заказ</param>
    public async Task<OrdersApiResult<PostpayResult, OrdersApiBaseError>> BillAsync(
        Guid recipientId,
        string productId,
        DateTime exclusiveEndDate,
        Guid billId,
        Guid orderId,
        bool sendScriptsEnabled = false)
    {
        // All inputs travel in the body, not the URL. sendScriptsEnabled defaults to false, so
        // callers that omit it send SendScriptsEnabled = false.
        var command = new BillPostpayArgument
        {
            RecipientId = recipientId,
            ProductId = productId,
            ExclusiveEndDate = exclusiveEndDate,
            BillId = billId,
            OrderId = orderId,
            SendScriptsEnabled = sendScriptsEnabled
        };

        // POST with no path or query parameters beyond the fixed bill path, sent with the
        // Sequential1 strategy.
        var queryResponse = await networkCommandFactory.CreatePost(baseUrlPart, serializer.Accept)
            .SetBody(serializer.Serialize(command), serializer.ContentType)
            .SetTimeout(requestTimeoutMilliseconds)
            .SetRequestStrategy(Vostok.Clusterclient.Core.Strategies.Strategy.Sequential1)
            .Build()
            .SendAndGetRawNetworkResponseAsync()
            .ConfigureAwait(false);
        
        // The result holds either the parsed PostpayResult or the error model, as decided by the
        // shared parse helper.
        return serializer.SafeParseResponseWithErrorModels<PostpayResult>(queryResponse);
    }
}
