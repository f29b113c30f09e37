/*
 * Fetches the service description document at a given URI with a GET through the proxy. The URI
 * getter calls this once per link it follows.
 */
using System;
using JetBrains.Annotations;
using Kontur.Api;

namespace Kontur.KELite.Api.Client.ServiceDescriptions
{
    public class ServiceDescriptionClient : IServiceDescriptionClient
    {
        public ServiceDescriptionClient([NotNull] IApiClientProxy apiClientProxy)
        {
            this.apiClientProxy = apiClientProxy ?? throw new ArgumentNullException(nameof(apiClientProxy));
        }

        public ServiceDescription GetDescription(Uri uri)
        {
            // A null URI is rejected before any request is made.
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));

            return apiClientProxy.Get<ServiceDescription>(uri);
        }

        private readonly IApiClientProxy apiClientProxy;
    }
}
