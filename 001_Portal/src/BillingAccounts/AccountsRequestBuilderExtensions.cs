/*
 * Copies the paging, filter and sorting fields of a search request into a RequestBuilder's query
 * string, with one overload for each search request type.
 */
using Portal.ClientEx.Common.ClusterClient;
using SearchAccountRequest = Portal.BillingAccounts.SearchAccountRequest;

// ReSharper disable CheckNamespace

namespace Portal.BillingAccounts
{
    internal static class AccountsRequestBuilderExtensions
    {
        public static RequestBuilder SetSearchRequest(this RequestBuilder builder, SearchAccountRequest request)
        {
            // Only fields that are set are appended, so an empty SearchAccountRequest adds no
            // query parameters.
            if (request.Skip.HasValue) builder.AppendToQuery("skip", request.Skip);

            if (request.Take.HasValue) builder.AppendToQuery("take", request.Take);

            if (request.Filter != null) builder.AppendToQuery("filter", request.Filter.SerializeToString());

            if (!string.IsNullOrEmpty(request.SortBy)) builder.AppendToQuery("sort-by", request.SortBy);

            if (request.SortDirection.HasValue) builder.AppendToQuery("sort-direction", request.SortDirection);

            return builder;
        }

        public static RequestBuilder SetSearchRequest(this RequestBuilder builder, SearchRequest request)
        {
            // This overload appends page, size and Filter every time and passes null for Filter
            // when the request has none; its key is "Filter", while the other overload uses
            // "filter".
            return builder
                .AppendToQuery("page", request.Page)
                .AppendToQuery("size", request.Size)
                .AppendToQuery("Filter", request.Filter?.SerializeToString());
        }
    }
}
