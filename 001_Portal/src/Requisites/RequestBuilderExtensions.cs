/*
 * Turns optional search, filter, field and flag values into query-string parameters on a
 * RequestBuilder. Each helper returns the same builder, so the calls chain. Each helper adds
 * nothing when its value is null, and SetFields also adds nothing for an empty list, so absent
 * options leave the URL unchanged. SetSearchRequest combines the others: paging, then sorting,
 * then filter and field selection.
 */
using System.Collections.Generic;
using Kontur.Rest.Filter;
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;
using ClusterClientRequestBuilderExtensions = Portal.Common.RequestBuilderExtensions;

namespace Portal.Requisites
{
    internal static class RequestBuilderExtensions
    {
        public static RequestBuilder SetSearchRequest(this RequestBuilder builder, SearchRequest searchRequest)
        {
            // A null search request adds no parameters at all, including no filter or fields.
            if (searchRequest is null)
                return builder;

            if (searchRequest.Skip.HasValue)
                builder.AppendToQuery("skip", searchRequest.Skip.Value);

            if (searchRequest.Take.HasValue)
                builder.AppendToQuery("take", searchRequest.Take.Value);

            if (!string.IsNullOrEmpty(searchRequest.SortBy))
                builder.AppendToQuery("sort-by", searchRequest.SortBy);

            // Ascending maps to "asc"; any other direction value maps to "desc".
            if (searchRequest.SortDirection.HasValue)
                builder.AppendToQuery("sort-direction", searchRequest.SortDirection.Value == SortDirection.Ascending ? "asc" : "desc");

            return builder.SetFilter(searchRequest.Filter).SetFields(searchRequest.Fields);
        }

        public static RequestBuilder SetIgnoreDeletionFlag(this RequestBuilder builder, bool? value)
        {
            if (value.HasValue)
                builder.AppendToQuery("ignoredeleted", value.Value);

            return builder;
        }

        public static RequestBuilder SetIgnoreAliasFlag(this RequestBuilder builder, bool? value)
        {
            if (value.HasValue)
                builder.AppendToQuery("ignorealias", value.Value);

            return builder;
        }

        public static RequestBuilder SetFilter(this RequestBuilder builder, IFilter filter)
        {
            // The filter is serialized with camel-case field names and sent under the query key
            // "Filter".
            if (filter != null)
                builder.AppendToQuery("Filter", filter.SerializeToString(FilterFieldFormatMode.FieldsAsCamelCase));

            return builder;
        }

        public static RequestBuilder SetFields(this RequestBuilder builder, IList<string> fields)
        {
            if (fields != null && fields.Count > 0)
            {
                // Wraps the comma-joined names in parentheses, for example ["id", "name"] becomes
                // "(id,name)".
                string fieldsString = $"({string.Join(",", fields)})";

                builder.AppendToQuery("fields", fieldsString);
            }

            return builder;
        }
    }
}
