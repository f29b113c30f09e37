/*
 * Extension methods on RequestBuilder that attach client context as headers and one combined
 * Cookie header, skipping empty values. SetNonEmptyContextParameters composes the IP, User-Agent
 * and city headers with the cookie helper in a single chain.
 */
using System.Linq;
using Portal.Auth;
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;

namespace Portal.Auth
{
    internal static class AuthRequestBuilderExtensions
    {
        public static RequestBuilder SetClientIpAddress(this RequestBuilder builder, string clientIpAddress)
        {
            // A null or empty address leaves the builder untouched and returns it, so chains
            // continue unchanged.
            if (string.IsNullOrEmpty(clientIpAddress))
            {
                return builder;
            }
            
            return builder.AppendHeader("X-Real-IP", clientIpAddress);
        }
        
        public static RequestBuilder SetNotNullOrEmptyCookies(
            this RequestBuilder builder,
            params (string key, string value)[] cookies)
        {
            // Pairs with a null or empty value are dropped and the rest are joined as written,
            // without escaping. For example, ("ngtoken","a"), ("workplace",null), ("device","b")
            // gives "ngtoken=a; device=b". If every value is empty, the result is an empty string.
            var cookie = string.Join("; ", cookies.Where(e=>!string.IsNullOrEmpty(e.value)).Select(e=> e.key + "=" +e.value));
            return builder.SetHeaderIfNotNullOrEmpty("Cookie", cookie);
        }

        public static RequestBuilder SetNonEmptyContextParameters(this RequestBuilder builder, UserRequestContext context)
        {
            // A null context adds nothing.
            if (context == null)
            {
                return builder;
            }

            return builder
                .SetHeaderIfNotNullOrEmpty("X-Real-IP", context.IpAddress)
                .SetHeaderIfNotNullOrEmpty("User-Agent", context.UserAgent)
                .SetHeaderIfNotNullOrEmpty("X-City", context.XCity)
                .SetNotNullOrEmptyCookies(
                    ("ngtoken", context.NgToken),
                    ("workplace", context.WorkplaceCookie),
                    ("device", context.DeviceCookie),
                    ("_mfp", context.KonturFingerprint)
                );
        }
    }
}
