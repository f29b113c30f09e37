/*
 * Adds two builders of the abonents client to the generic factory: one takes a base URL. Both take
 * an auth token and an optional log.
 */
using System;
using TelnoVik.Billy.Core.UI.ApiClientFoundation;
using Vostok.Logging.Abstractions;

namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client;

public interface IAbonentsApiClientFactory : IApiClientFactory<IAbonentsApiClient>
{
    IAbonentsApiClient CreateInternalClient(Guid authToken, ILog? log = null);
    IAbonentsApiClient CreateExternalClient(string baseUrl, Guid authToken, ILog? log = null);
}
