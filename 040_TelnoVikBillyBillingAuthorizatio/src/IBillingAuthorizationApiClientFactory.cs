/*
 * Makes billing authorization clients: an internal one from an auth token alone, or an external
 * one against a given base URL; the log is optional.
 */
using System;

using TelnoVik.Billy.Core.UI.ApiClientFoundation;

namespace TelnoVik.Billy.Billing.AuthorizationApi.Client;

public interface IBillingAuthorizationApiClientFactory : IApiClientFactory<IBillingAuthorizationApiClient>
{
    IBillingAuthorizationApiClient CreateInternalClient(Guid authToken, Vostok.Logging.Abstractions.ILog? log = null);
    IBillingAuthorizationApiClient CreateExternalClient(string baseUrl, Guid authToken, Vostok.Logging.Abstractions.ILog? log = null);
}
