/*
 * Creates V3 orders API clients for an auth token, optionally at an explicit URL and with a log.
 */
using System;
using Vostok.Logging.Abstractions;

namespace TelnoVik.Billy.OrdersApi.Client.V3
{
    public interface IBillingOrdersApiV3ClientFactory
    {
        IBillingOrdersApiV3Client Create(Guid authToken, ILog log = null);

        IBillingOrdersApiV3Client CreateWithUrl(string url, Guid authToken, ILog log = null);
    }
}
