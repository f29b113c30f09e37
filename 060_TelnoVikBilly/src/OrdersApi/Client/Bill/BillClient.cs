/*
 * HTTP client for bills and their tariffs. Every method issues a GET with the shared timeout and
 * maps the reply to an OrdersApiResult through the serializer extensions. Bills are fetched by id,
 * by payer or by number, and tariffs by bill or by abonent and category.
 */
using System;
using System.Threading.Tasks;

using TelnoVik.Billy.Billing.OrdersApi.Models.V0.Tariffs;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;
using TelnoVik.Billy.OrdersApi.Client.Helpers;

using BillModel = TelnoVik.Billy.Billing.OrdersApi.Models.V0.Bills.Bill;

namespace TelnoVik.Billy.OrdersApi.Client.Bill;

public class BillClient : IBillClient
{
    /// <summary>
    /// Dependencies and timeout are kept as given and reused by every request.
    /// </summary>
    public BillClient(
        INetworkCommandFactory networkCommandFactory,
        ISerializer serializer,
        int requestTimeoutMills)
    {
        this.networkCommandFactory = networkCommandFactory;
        this.serializer = serializer;
        this.requestTimeoutMills = requestTimeoutMills;
    }

    /// <summary>
    /// Fetches a single bill with its id appended to the bills path.
    /// </summary>
    public async Task<OrdersApiResult<BillModel>> GetBillByIdAsync(Guid id)
    {
        var result = await networkCommandFactory
                           .CreateGet($"{baseUrlPart}/{id}", serializer.Accept)
                           .SetTimeout(requestTimeoutMills)
                           .Build()
                           .SendAsync()
                           .ConfigureAwait(false);

        return serializer.SafeParseResponse<BillModel>(result);
    }

    /// <summary>
    /// Uses a tariffs path outside the bills base. The category is sent as its enum's integer
    /// value, and getAll is always sent, false unless the caller asks otherwise.
    /// </summary>
    public async Task<OrdersApiResult<BillTariffs>> GetTariffsByAbonentAsync(Guid abonentId, AbonentCategory abonentCategory, bool getAll = false)
    {
        var result = await networkCommandFactory
                           .CreateGet("orders/v0/tariffs", serializer.Accept)
                           .SetTimeout(requestTimeoutMills)
                           .AddQueryParameter("abonentId", abonentId)
                           .AddQueryParameter("abonentCategory", (int)abonentCategory)
                           .AddQueryParameter("getAll", getAll)
                           .Build()
                           .SendAsync()
                           .ConfigureAwait(false);

        return serializer.SafeParseResponse<BillTariffs>(result);
    }

    /// <summary>
    /// Same tariffs lookup, scoped by a bill id in the path; getAll is sent in every call.
    /// </summary>
    public async Task<OrdersApiResult<BillTariffs>> GetTariffsByBillAsync(Guid billId, bool getAll = false)
    {
        var result = await networkCommandFactory
                           .CreateGet($"{baseUrlPart}/{billId}/tariffs", serializer.Accept)
                           .SetTimeout(requestTimeoutMills)
                           .AddQueryParameter("getAll", getAll)
                           .Build()
                           .SendAsync()
                           .ConfigureAwait(false);

        return serializer.SafeParseResponse<BillTariffs>(result);
    }

    /// <summary>
    /// Queries the bills collection filtered by payerId and parses the reply as an array.
    /// </summary>
    public async Task<OrdersApiResult<BillModel[]>> GetBillsByPayerAbonentIdAsync(Guid payerId)
    {
        var result = await networkCommandFactory
                           .CreateGet(baseUrlPart, serializer.Accept)
                           .SetTimeout(requestTimeoutMills)
                           .AddQueryParameter("payerId", payerId)
                           .Build()
                           .SendAsync()
                           .ConfigureAwait(false);

        return serializer.SafeParseResponse<BillModel[]>(result);
    }

    /// <summary>
    /// Hits the same collection filtered by billNumber. The reply is still parsed as an array, so
    /// callers must handle zero or several matches.
    /// </summary>
    public async Task<OrdersApiResult<BillModel[]>> GetBillByNumberAsync(string billNumber)
    {
        var result = await networkCommandFactory
                           .CreateGet(baseUrlPart, serializer.Accept)
                           .AddQueryParameter("billNumber", billNumber)
                           .SetTimeout(requestTimeoutMills)
                           .Build()
                           .SendAsync()
                           .ConfigureAwait(false);

        return serializer.SafeParseResponse<BillModel[]>(result);
    }

    /// <summary>
    /// Relative path for bill requests; the abonent tariffs call does not use it.
    /// </summary>
    private const string baseUrlPart = "orders/v0/bills";
    private readonly INetworkCommandFactory networkCommandFactory;
    /// <summary>
    /// Given to SetTimeout on each request.
    /// </summary>
    private readonly int requestTimeoutMills;
    private readonly ISerializer serializer;
}
