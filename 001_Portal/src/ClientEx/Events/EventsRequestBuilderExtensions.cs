/*
 * Turns several event-feed request types, one overload each, into query parameters on a
 * RequestBuilder, plus one overload for snapshot requests. Most overloads share the offset, take
 * and read-from-end names. Nullable fields are appended only when set, while non-nullable ones are
 * always written. Each overload returns the same builder so calls can be chained.
 */
using System.Collections.Generic;
using System.Linq;
using Portal.BillingAccounts;
using Portal.Certificates;
using Portal.ClientEx.Common.ClusterClient;
using Portal.DataModel.Authorizator;
using Portal.DataModel.Permissions;
using Portal.Requisites;

namespace Portal.ClientEx.Events
{
    internal static class EventsRequestBuilderExtensions
    {
        /// <summary>
        /// Every field is written, including scope, unlike the overloads below that check for
        /// values.
        /// </summary>
        public static RequestBuilder SetEventsRequest(this RequestBuilder builder, BillingAccountsEventRequest request)
        {
            return builder
                .AppendToQuery("scope", request.Scope)
                .AppendToQuery("take", request.Take)
                .AppendToQuery("offset", request.Offset)
                .AppendToQuery("read-from-end", request.ReadFromEnd);
        }

        /// <summary>
        /// An unset value leaves its parameter out of the query entirely.
        /// </summary>
        public static RequestBuilder SetEventsRequest(this RequestBuilder builder, PermissionsEventRequest permissionsEventRequest)
        {
            if (permissionsEventRequest.Offset.HasValue)
                builder.AppendToQuery("offset", permissionsEventRequest.Offset.Value);
            if (permissionsEventRequest.Take.HasValue)
                builder.AppendToQuery("take", permissionsEventRequest.Take.Value);
            if (permissionsEventRequest.ReadFromEnd.HasValue)
                builder.AppendToQuery("read-from-end", permissionsEventRequest.ReadFromEnd.Value);
            return builder;
        }

        public static RequestBuilder SetEventsRequest(this RequestBuilder builder, Portal.Certificates.EventsRequest certificatesEventsRequest)
        {
            // All three parameters are always written, with no checks.
            builder.AppendToQuery("offset", certificatesEventsRequest.Offset);
            builder.AppendToQuery("take", certificatesEventsRequest.Take);
            builder.AppendToQuery("read-from-end", certificatesEventsRequest.ReadFromEnd);

            return builder;
        }

        public static RequestBuilder SetEventsRequest(this RequestBuilder builder, Portal.Requisites.EventsRequest eventsRequest)
        {
            if (eventsRequest.Offset.HasValue)
                builder.AppendToQuery("offset", eventsRequest.Offset.Value);
            if (eventsRequest.Take.HasValue)
                builder.AppendToQuery("take", eventsRequest.Take.Value);
            if (eventsRequest.ReadFromEnd.HasValue)
                builder.AppendToQuery("read-from-end", eventsRequest.ReadFromEnd.Value);
            // The fields and changed lists each go out as one parenthesised group, e.g. fields
            // (a,b).
            if (eventsRequest.Fields != null)
                builder.AppendToQuery("fields", eventsRequest.Fields.ToCommaSeparatedGroup());
            if (eventsRequest.Changed != null)
                builder.AppendToQuery("changed", eventsRequest.Changed.ToCommaSeparatedGroup());
            // The filter is sent as its ToString text under the key Filter, with a capital F,
            // unlike the lower-case keys around it.
            if (eventsRequest.Filter != null)
                builder.AppendToQuery("Filter", eventsRequest.Filter.ToString());
            return builder;
        }
        
        public static RequestBuilder SetEventsRequest(this RequestBuilder builder, AuthorizatorEventRequest authorizatorEventRequest)
        {
            // After the HasValue check, the nullable itself is passed rather than .Value.
            if (authorizatorEventRequest.Offset.HasValue)
                builder.AppendToQuery("offset", authorizatorEventRequest.Offset);
            if (authorizatorEventRequest.Take.HasValue)
                builder.AppendToQuery("take", authorizatorEventRequest.Take);
            if (authorizatorEventRequest.ReadFromEnd.HasValue)
                builder.AppendToQuery("read-from-end", authorizatorEventRequest.ReadFromEnd);
            return builder;
        }

        public static RequestBuilder SetSnapshotRequest(this RequestBuilder requestBuilder, SnapshotRequest request)
        {
            // Offset is always sent. Requisites are sent only when the list has at least one item.
            requestBuilder.AppendToQuery("offset", request.Offset);
            if (request.Requisites != null && request.Requisites.Count > 0)
                requestBuilder.AppendToQuery("requisites", request.Requisites.ToCommaSeparatedGroup());
            return requestBuilder;
        }

        /// <summary>
        /// Joins the values with commas inside brackets: inn and kpp become (inn,kpp), and an empty
        /// sequence would give ().
        /// </summary>
        private static string ToCommaSeparatedGroup(this IEnumerable<string> values)
        {
            return "(" + string.Join(",", values) + ")";
        }
    }
}
