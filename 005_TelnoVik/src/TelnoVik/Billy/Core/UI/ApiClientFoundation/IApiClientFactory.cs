using System;

using Vostok.Logging.Abstractions;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation
{
    /// <summary>
    /// CreateWithUrl takes an optional base URL and CreateInternal an optional zone; both, like
    /// log, default to null.
    /// </summary>
    public interface IApiClientFactory<TClient>
    {
        /// <summary>
        /// Используй методы CreateWithUrl или CreateInternal, они такие же по технике, но с понятным названием.
        /// </summary>
        [Obsolete("Используй методы CreateWithUrl или CreateInternal, они такие же по технике, но с понятным названием.")]
        TClient Create(Guid authToken, ILog log = null);

        TClient CreateWithUrl(Guid authToken, ILog log = null, string baseUrl = null);

        TClient CreateInternal(Guid authToken, ILog log = null, string zone = null);
    }
}
