/*
 * Extends the generic API client factory for the provisioning client and keeps two older creation
 * methods, both marked Obsolete, that point callers to CreateInternal and CreateWithUrl. The
 * external variant takes a base URL; the internal one does not.
 */
using System;
using TelnoVik.Billy.Core.UI.ApiClientFoundation;
using Vostok.Logging.Abstractions;

namespace TelnoVik.Billy.Billing.ProvisioningApi.Client
{
    public interface IBillingProvisioningApiClientFactory : IApiClientFactory<IBillingProvisioningApiClient>
    {
        /// <summary>
        /// Используй метод CreateInternal.
        /// </summary>
        [Obsolete("Используй метод CreateInternal.")]
        IBillingProvisioningApiClient CreateInternalClient(Guid authToken, ILog log = null);

        /// <summary>
        /// Используй метод CreateWithUrl.
        /// </summary>
        [Obsolete("Используй метод CreateWithUrl.")]
        IBillingProvisioningApiClient CreateExternalClient(string baseUrl, Guid authToken, ILog log = null);
    }
}
