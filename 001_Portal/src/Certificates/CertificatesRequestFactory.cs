/*
 * Turns certificate and event requests into HTTP requests. Each factory method picks a verb and a
 * path under the certapi or news root. It asks a RequestBuilderFactory, built from the auth
 * provider, for a builder with or without a session id, adds a body or query values, and builds
 * the request. The extension methods at the end translate search options and field lists into
 * query parameters.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using Kontur.Rest.Filter;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Events;
using Portal.Common;
using Portal.Requisites;
using Vostok.Clusterclient.Core.Model;

namespace Portal.Certificates
{
    internal class CertificatesRequestFactory : ICertificatesRequestsFactory
    {
        private const string BasePath = "certapi/v1/certificates";
        private const string ApiVersion = "v1/";

        private readonly RequestBuilderFactory factory;

        public CertificatesRequestFactory(IAuthenticationProvider provider)
        {
            factory = new RequestBuilderFactory(provider);
        }

        /// <summary>
        /// Registration is a PUT keyed by thumbprint. Only RawData and Requisites go in the body,
        /// as an anonymous object, so the thumbprint travels in the path alone.
        /// </summary>
        public Request RegisterRequest(RegisterRequest request, string sessionId = null)
        {
            return factory
                .CreateRequestBuilderWithSessionId("PUT", $"{BasePath}/{request.Thumbprint}", sessionId)
                .SetBody(new { request.RawData, request.Requisites })
                .Build();
        }

        public Request BatchRegisterRequest(BatchRegisterRequest request, string sessionId = null)
        {
            return factory
                .CreateRequestBuilderWithSessionId("POST", BasePath + "/register", sessionId)
                .SetBody(request)
                .Build();
        }

        /// <summary>
        /// PATCH to the certificate path. The body holds the fields to change and those to remove,
        /// and the builder adds the request's filter.
        /// </summary>
        public Request UpdateRequest(UpdateRequest request, string sessionId = null)
        {
            return factory
                .CreateRequestBuilderWithSessionId("PATCH", $"{BasePath}/{request.Thumbprint}", sessionId)
                .SetBody(new { request.Updates, request.Deletes })
                .SetFilter(request.Filter)
                .Build();
        }

        public Request GetRequest(GetRequest getRequest, string sessionId = null)
        {
            return factory
                .CreateRequestBuilderWithSessionId("GET", $"{BasePath}/{getRequest.Thumbprint}", sessionId)
                .SetFields(getRequest.Fields)
                .Build();
        }

        /// <summary>
        /// Batch reads are a POST to the collection path rather than a GET, with the thumbprints in
        /// the body and the wanted fields in the query.
        /// </summary>
        public Request BatchGetRequest(BatchGetRequest getRequest, string sessionId = null)
        {
            return factory
                .CreateRequestBuilderWithSessionId("POST", BasePath, sessionId)
                .SetFields(getRequest.Fields)
                .SetBody(new { getRequest.Thumbprints })
                .Build();
        }

        public Request SearchRequest(SearchRequest searchRequest, string sessionId = null)
        {
            return factory
                .CreateRequestBuilderWithSessionId("GET", $"{BasePath}/search", sessionId)
                .SetSearchRequest(searchRequest)
                .Build();
        }
    }

    /// <summary>
    /// Builds event feed requests without a session id; EventsRequest and EventsRequestV2 differ
    /// only in the path they target.
    /// </summary>
    internal class CertificatesEventsRequestFactory
    {
        private readonly RequestBuilderFactory factory;
        public CertificatesEventsRequestFactory(IAuthenticationProvider provider)
        {
            factory = new RequestBuilderFactory(provider);
        }

        public Request EventsRequest(EventsRequest request)
        {
            return factory
                .CreateRequestBuilderWithoutSessionId("GET", "news/v1/certificates")
                .SetEventsRequest(request)
                .Build();
        }

        public Request EventsRequestV2(EventsRequest request)
        {
            return factory
                .CreateRequestBuilderWithoutSessionId("GET", "news/v1/certificatesV2")
                .SetEventsRequest(request)
                .Build();
        }
    }

    internal static class CertificatesRequestBuilderExtensions
    {
        /// <summary>
        /// Adds each search option that is set as a query parameter and skips the rest; a null
        /// request adds nothing. For example, Skip 20, Take 10 and SortDirection Desc give skip=20,
        /// take=10 and sort-direction=desc.
        /// </summary>
        public static RequestBuilder SetSearchRequest(this RequestBuilder builder, SearchRequest searchRequest)
        {
            if (searchRequest == null)
            {
                return builder;
            }
            if (searchRequest.Skip.HasValue)
            {
                builder.AppendToQuery("skip", searchRequest.Skip.Value);
            }

            if (searchRequest.Take.HasValue)
            {
                builder.AppendToQuery("take", searchRequest.Take.Value);
            }

            if (searchRequest.Filter != null)
            {
                // The filter is serialized in FilterFieldFormatMode.Uppercased before going into
                // the query.
                builder.AppendToQuery("Filter", searchRequest.Filter.SerializeToString(FilterFieldFormatMode.Uppercased));
            }

            if (searchRequest.Fields != null)
            {
                builder.SetFields(searchRequest.Fields);
            }

            if (!string.IsNullOrEmpty(searchRequest.SortBy))
            {
                builder.AppendToQuery("sort-by", searchRequest.SortBy);
            }

            if (searchRequest.SortDirection.HasValue)
            {
                // Any value other than Asc is sent as desc.
                builder.AppendToQuery("sort-direction",
                    searchRequest.SortDirection.Value == SortDirection.Asc ? "asc" : "desc");
            }

            return builder;
        }

        /// <summary>
        /// Joins field names with commas into one fields parameter, so [raw_data, owner] becomes
        /// fields=raw_data,owner. A null list adds nothing, while an empty list still adds fields
        /// with an empty value.
        /// </summary>
        public static RequestBuilder SetFields(this RequestBuilder builder, IEnumerable<string> fields)
        {
            if (fields != null)
            {
                builder.AppendToQuery("fields", string.Join(",", fields));
            }

            return builder;
        }
    }
}
