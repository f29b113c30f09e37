/*
 * Builds the aggregate client for an auth token, either at a default address or at an explicitly
 * given URL.
 */
using System;

using Vostok.Logging.Abstractions;

namespace TelnoVik.Billy.OrdersApi.Client
{
    public interface IBillingOrdersApiClientFactory
    {
        IBillingOrdersApiClient Create(Guid authToken, ILog log = null);

        IBillingOrdersApiClient CreateWithUrl(string url, Guid authToken, ILog log = null);
    }
}
