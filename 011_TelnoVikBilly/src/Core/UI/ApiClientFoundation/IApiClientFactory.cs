/*
 * Builds a TClient for an auth token Guid. The log is optional and defaults to null.
 */
using System;
using Vostok.Logging.Abstractions;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation;

public interface IApiClientFactory<TClient>
{
    TClient Create(Guid authToken, ILog? log = default);
}
