/*
 * Models for account search results and the conversion of a deserialized grouped response into a
 * flat SearchResponse. Field maps a name/value pair to JSON "id" and "value". The field-list
 * ToDictionary extension logs a warning on a repeated name and keeps the last value, instead of
 * throwing.
 */
using System.Collections.Generic;
using System.Linq;
using Vostok.Logging.Abstractions;

namespace Portal.BillingAccounts
{
    public class DeserializableSearchResponse
    {
        public int Total { get; set; }
        public int Page { get; set; }
        public int Count { get; set; }
        public List<AccountResponse> Groups { get; set; }

        /// <summary>
        /// Groups must be non-null, because Select is called on it directly. Total maps to
        /// TotalCount, and Count is not copied. Each group is turned into a dictionary through its
        /// ToDictionary(log).
        /// </summary>
        public SearchResponse ToSearchResponse(ILog log)
        {
            return new SearchResponse
            {
                FoundItems = Groups.Select(x => x.ToDictionary(log)).ToList(),
                Page = Page,
                TotalCount = Total
            };
        }
    }

    public class GetIdResponse
    {
        public System.Guid Value { get; set; }
    }

    public class SearchAccountResponse
    {
        public IList<Account> Items { get; set; }
        public int TotalCount { get; set; }
    }

    public class SearchResponse
    {
        public int TotalCount { get; set; }
        public int Page { get; set; }
        public List<Dictionary<string, string>> FoundItems { get; set; }
    }

    public class Field
    {
        public Field()
        {
        }

        public Field(string name, string value)
        {
            Name = name;
            Value = value;
        }

        /// <summary>
        /// Builds a field from a dictionary entry, with the key becoming Name.
        /// </summary>
        public Field(KeyValuePair<string, string> kv) : this(kv.Key, kv.Value)
        {
        }

        /// <summary>
        /// In JSON, Name is read and written as "id" and Value as "value".
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "id")]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "value")]
        public string Value { get; set; }
    }

    class LinkProp
    {
        public Field Prop { get; set; }
    }

    internal static class SerializationExtensions
    {
        public static Dictionary<string, string> ToDictionary(this IEnumerable<Field> fields, ILog log)
        {
            var result = new Dictionary<string, string>();
            foreach (var field in fields)
            {
                // A duplicate name only logs a warning, and the indexer then overwrites the entry,
                // so the last value wins. For example, fields (a,1) and (a,2) give {a: 2}.
                if (result.ContainsKey(field.Name))
                    log.Warn("Duplicate field {0}: {1}", field.Name, field.Value);

                result[field.Name] = field.Value;
            }
            return result;
        }
    }
}
