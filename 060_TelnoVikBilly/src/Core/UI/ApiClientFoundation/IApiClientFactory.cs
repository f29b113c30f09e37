/*
 * Generic factory that builds a client of type TClient for an auth token, with an optional log.
 */
using System;

using TelnoVik.Billy.OrdersApi.Client;

using Vostok.Logging.Abstractions;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation
{
    public interface IApiClientFactory<TClient>
    {
        TClient Create(Guid authToken,  ILog log = null);
    }
}
