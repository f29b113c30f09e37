/*
 * Turns search requests into MongoDB driver objects. ToSearchTermFilterDefinition builds one
 * case-insensitive regex filter per given field and ORs them, so the term may match in any field.
 * ToFindOptions maps Take, Skip and the optional order field onto find options, and SearchService
 * uses it.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using MongoDB.Bson;
using MongoDB.Driver;

namespace TelnoVik.Talk.Search
{
    public static class SearchRequestBuilders
    {
        public static FilterDefinition<T> ToSearchTermFilterDefinition<T>(this SearchRequest searchRequest, params (Expression<Func<T, object>> field, CompareBehavior compareBehavior)[] fields)
        {
            // Aggregate without a seed throws on an empty sequence, so an empty field list is
            // rejected here with a clear message.
            if (!fields.Any())
                throw new ArgumentException("Не задано ни одного критерия поиска", nameof(fields));
            // A null, empty or whitespace-only term gives the empty filter, which matches all
            // documents.
            if (string.IsNullOrWhiteSpace(searchRequest.SearchTerm))
                return Builders<T>.Filter.Empty;

            // Every compare behaviour ignores case, so the term lowered here still matches
            // mixed-case values.
            var lowerCaseSearchTerm = searchRequest.SearchTerm.Trim().ToLowerInvariant();
            // The first filter seeds Aggregate, so two fields give filter1 | filter2, and one
            // field gives its filter alone.
            return fields.Select(field => BuildFilter(field.field, field.compareBehavior, lowerCaseSearchTerm))
                         .Aggregate((acc, filter) => acc | filter);
        }

        public static FindOptions<T> ToFindOptions<T>(this OrderableAndSkipableSearchRequest searchRequest)
        {
            var options = new FindOptions<T>
                {
                    Limit = searchRequest.Take,
                    Skip = searchRequest.Skip,
                };

            // With no order field, no sort is sent and OrderDirection is ignored.
            if (searchRequest.OrderField != null)
            {
                options.Sort = searchRequest.OrderDirection == OrderByDirection.Asc
                                   ? Builders<T>.Sort.Ascending(searchRequest.OrderField)
                                   : Builders<T>.Sort.Descending(searchRequest.OrderField);
            }

            return options;
        }

        /// <summary>
        /// Escaping makes regex characters match literally: term "a.b" gives a\.b for Contains,
        /// ^a\.b for StartWith and ^a\.b\z for Equal, where \z anchors the very end.
        /// </summary>
        private static FilterDefinition<T> BuildFilter<T>(Expression<Func<T, object>> comparand, CompareBehavior compareBehavior, string searchTerm)
        {
            return compareBehavior switch
                {
                    CompareBehavior.Contains => Builders<T>.Filter.Regex(comparand, new BsonRegularExpression(Regex.Escape(searchTerm), "i")),
                    CompareBehavior.StartWith => Builders<T>.Filter.Regex(comparand, new BsonRegularExpression("^" + Regex.Escape(searchTerm), "i")),
                    CompareBehavior.Equal => Builders<T>.Filter.Regex(comparand, new BsonRegularExpression("^" + Regex.Escape(searchTerm) + "\\z", "i")),
                    _ => throw new ArgumentOutOfRangeException(nameof(compareBehavior), compareBehavior, null)
                };
        }
    }
}
