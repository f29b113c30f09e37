/*
 * Resolves a slash-separated rels path to a URI by walking service descriptions, starting from a
 * root URI. Each segment names a link in the description fetched at the previous URI.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using Kontur.Api;
using KELite.Common.Tools.Extensions;

namespace Kontur.KELite.Api.Client.ServiceDescriptions
{
    public class ServiceDescriptionUriGetter : IServiceDescriptionUriGetter
    {
        public ServiceDescriptionUriGetter(
            [NotNull] Uri rootUri,
            [NotNull] IServiceDescriptionClient serviceDescriptionClient)
        {
            this.rootUri = rootUri ?? throw new ArgumentNullException(nameof(rootUri));
            this.serviceDescriptionClient = serviceDescriptionClient ?? throw new ArgumentNullException(nameof(serviceDescriptionClient));
        }

        public Uri Get(string relsPath)
        {
            // A null or blank path resolves to the root itself, and no request is made.
            if (string.IsNullOrWhiteSpace(relsPath))
                return rootUri;

            // Each segment costs one description request. For "a/b", the root's description gives
            // link a, and the description at a gives link b. Segments are split on '/' by
            // SplitRemovingEmptyEntries.
            return relsPath
                .SplitRemovingEmptyEntries('/')
                .Aggregate(rootUri, GetNextUri);
        }

        private Uri GetNextUri(Uri currentUri, string rel)
        {
            return serviceDescriptionClient.GetDescription(currentUri)
                .Links.GetUri(rel);
        }

        private readonly Uri rootUri;
        private readonly IServiceDescriptionClient serviceDescriptionClient;
    }
}
