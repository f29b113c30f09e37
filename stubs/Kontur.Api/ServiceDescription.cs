// Stand-in for Kontur.Api (not served by any registry): the hypermedia service description the KELite API
// answers with ({"links": [{"rel": ..., "href": ...}]}), adding query parameters to a URI, and the JSON
// settings of its Web API (Kontur.Api.Formatters.Json). Only what parts 096 and 098 call.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Kontur.Api
{
    public class ServiceDescription
    {
        [JsonProperty("links")]
        public LinkCollection Links { get; set; } = new LinkCollection();
    }

    public class Link
    {
        [JsonProperty("rel")]
        public string Rel { get; set; }

        [JsonProperty("href")]
        public string Href { get; set; }
    }

    public class LinkCollection : List<Link>
    {
        /// <summary>The address of the link with that rel; throws when the description has none.</summary>
        public Uri GetUri(string rel)
        {
            var link = this.FirstOrDefault(l => string.Equals(l.Rel, rel, StringComparison.OrdinalIgnoreCase));
            if (link == null || string.IsNullOrEmpty(link.Href))
                throw new KeyNotFoundException($"Service description has no link '{rel}'");
            return new Uri(link.Href, UriKind.RelativeOrAbsolute);
        }
    }

    public static class UriExtensions
    {
        /// <summary>Appends name=value (both escaped) to the query of the URI.</summary>
        public static Uri AddQueryParameter(this Uri uri, string name, string value)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));
            if (name == null)
                throw new ArgumentNullException(nameof(name));
            var text = uri.OriginalString;
            var fragment = "";
            var hash = text.IndexOf('#');
            if (hash >= 0)
            {
                fragment = text.Substring(hash);
                text = text.Substring(0, hash);
            }
            var separator = text.Contains("?") ? (text.EndsWith("?") || text.EndsWith("&") ? "" : "&") : "?";
            text += separator + Uri.EscapeDataString(name) + "=" + Uri.EscapeDataString(value ?? "") + fragment;
            return new Uri(text, UriKind.RelativeOrAbsolute);
        }
    }
}

namespace Kontur.Api.Formatters.Json
{
    using Newtonsoft.Json.Converters;
    using Newtonsoft.Json.Serialization;

    /// <summary>JSON of the Web API: camelCase property names (dictionary keys stay as given), enums as strings, ISO dates, nulls left out.</summary>
    public static class JsonSettingsProvider
    {
        public static JsonSerializerSettings GetSettings() => new JsonSerializerSettings
            {
                ContractResolver = new DefaultContractResolver {NamingStrategy = new CamelCaseNamingStrategy()},
                Converters = {new StringEnumConverter()},
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                NullValueHandling = NullValueHandling.Ignore
            };
    }
}
