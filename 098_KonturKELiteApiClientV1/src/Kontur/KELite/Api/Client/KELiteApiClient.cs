/*
 * Top-level entry point that builds the single V1 client once, from the given proxy and URI
 * getter, and exposes it as V1.
 */
using Kontur.KELite.Api.Client.V1;
using JetBrains.Annotations;
using Kontur.KELite.Api.Client.ServiceDescriptions;

namespace Kontur.KELite.Api.Client
{
    public class KELiteApiClient : IKELiteApiClient
    {
        public KELiteApiClient([NotNull] IApiClientProxy apiClientProxy, [NotNull] IServiceDescriptionUriGetter serviceDescriptionUriGetter)
        {
            V1 = new KELiteApiV1Client(apiClientProxy, serviceDescriptionUriGetter);
        }

        public IKELiteApiV1Client V1 { get; }
    }
}
