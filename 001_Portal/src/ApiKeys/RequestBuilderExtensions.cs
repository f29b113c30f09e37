/*
 * Adds a legacy key search's filter, rendered with ToString, as the filter query parameter, and
 * only when a filter is present.
 */
using Portal.ClientEx.Common.ClusterClient;
using Vostok.Clusterclient.Core.Model;

namespace Portal.ApiKeys;

internal static class RequestBuilderExtensions
{
    public static RequestBuilder SetSearchRequest(this RequestBuilder builder, SearchApiKeyRequest request)
    {
        if (request.Filter is not null)
        {
            builder.AppendToQuery("filter", request.Filter.ToString());
        }
        
        return builder;
    }
}
