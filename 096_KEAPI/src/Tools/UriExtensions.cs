/*
 * Extension helpers for Uri: trimming a last segment that looks like a file name, dropping the
 * query, and adding query parameters from a NameValueCollection.
 */
namespace KE.API.Tools
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Web;

    public static class UriExtensions
    {
        /// <summary>
        /// Возвращает базовый полный путь для Uri.
        /// Например, для адреса .../v1/GetVersion вернет .../v1
        /// </summary>
        public static Uri GetHostAndPath(this Uri uri)
        {
            var uriString = uri.OriginalString;
            var lastSegmentUri = uri.Segments.Last();
            // Only a last segment containing a dot is removed: .../v1/file.xml becomes .../v1/
            // with its trailing slash kept. .../v1/GetVersion has no dot, so it is returned
            // unchanged.
            if (lastSegmentUri.Contains('.'))
                return new Uri(uriString.Replace(lastSegmentUri, ""));

            return uri;
        }

        /// <summary>
        /// Возвращает Uri без строки запроса
        /// </summary>
        public static Uri GetUriWithoutQuery(this Uri uri)
        {
            // GetLeftPart(UriPartial.Path) keeps the scheme, authority and path, and drops both
            // the query and the fragment.
            return new Uri(uri.GetLeftPart(UriPartial.Path));
        }

        public static Uri AddQuery(this Uri uri, NameValueCollection additionalQueryString)
        {
            var uriBuilder = new UriBuilder(uri);
            
            var collection = HttpUtility.ParseQueryString(uri.Query);

            if (additionalQueryString != null && additionalQueryString.Count > 0)
            {
                // Add appends values, so a key already in the query gains a second value instead
                // of being replaced, and ToQueryString writes key=a&key=b.
                collection.Add(additionalQueryString);
            }

            uriBuilder.Query = collection.ToQueryString();

            return uriBuilder.Uri;
        }

        private static string ToQueryString(this NameValueCollection nvc)
        {
            var list = new List<string>();
            foreach (var key in nvc.AllKeys)
                foreach (var value in nvc.GetValues(key))
                    list.Add(HttpUtility.UrlEncode(key) + '=' + HttpUtility.UrlEncode(value));
            return string.Join("&", list.ToArray());
        }
    }
}
