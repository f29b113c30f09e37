/*
 * Creates abonents API clients, either for the internal service or for a given base URL, each with
 * an auth token and an optional log.
 */
using System;
using TelnoVik.Billy.Core.UI.ApiClientFoundation;
using Vostok.Logging.Abstractions;

namespace TelnoVik.Billy.AbonentsApi.Client;

public interface IAbonentsApiClientFactory : IApiClientFactory<IAbonentsApiClient>
{
    IAbonentsApiClient CreateInternalClient(Guid authToken, ILog? log = default);
    IAbonentsApiClient CreateExternalClient(string baseUrl, Guid authToken, ILog? log = default);
}
