/*
 * Reads client metadata from request headers into GeoLocation and ProxyInfo objects and into log
 * properties. Every header getter goes through GetHeader, which returns the first value, an empty
 * string for a header present with no values, or null when the header is absent.
 * ExtractHeaderLogProperties turns the same headers into name/value pairs that
 * CreateLogContextWithHttpHeaders hands to LogContextScope.Create. In those log properties the
 * city header is Base64-decoded as UTF-8, while GetCity returns it raw.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;

using Microsoft.AspNetCore.Http;

using TelnoVik.Talk.Common.Log;

namespace TelnoVik.Talk.Common.Extensions
{
    public static class HttpContextExtensions
    {
        private const string HeaderIsProxy = "X-Is-Proxy";
        private const string HeaderIsTor = "X-Is-Tor";
        private const string HeaderCountry = "X-Country";
        private const string HeaderRegion = "X-Region";
        private const string HeaderCity = "X-City";
        private const string HeaderRealIp = "X-Real-IP";

        public static GeoLocation GetGeoLocation(this HttpContext context)
        {
            // A country header of exactly "KONTUR" is reported as country "RU" with IsKontur set;
            // any other value, including null, is copied as is and IsKontur is false.
            return new GeoLocation
                   {
                       Ip = context.GetClientIp(),
                       Country = context.GetCountry() == "KONTUR" ? "RU" : context.GetCountry(),
                       Region = context.GetCountryRegion(),
                       City = context.GetCity(),
                       IsKontur = context.GetCountry() == "KONTUR"
                   };
        }

        public static ProxyInfo GetProxyInfo(this HttpContext context)
        {
            return new ProxyInfo
                   {
                       IsViaTor = context.GetIsViaTor(),
                       IsViaProxy = context.GetIsViaProxy()
                   };
        }

        public static string? GetCountry(this HttpContext context)
        {
            return context.GetHeader(HeaderCountry);
        }

        public static string? GetCountryRegion(this HttpContext context)
        {
            return context.GetHeader(HeaderRegion);
        }

        public static string? GetCity(this HttpContext context)
        {
            return context.GetHeader(HeaderCity);
        }

        public static string? GetUserAgent(this HttpContext context)
        {
            return context.GetHeader("User-Agent");
        }

        public static string? GetClientIp(this HttpContext context)
        {
            // The X-Real-IP header wins over the socket address; if neither exists the result is
            // null.
            return context.GetHeader(HeaderRealIp) ?? context.Connection.RemoteIpAddress?.ToString();
        }

        public static string? GetIsViaProxy(this HttpContext context)
        {
            return context.GetHeader(HeaderIsProxy);
        }

        public static string? GetIsViaTor(this HttpContext context)
        {
            return context.GetHeader(HeaderIsTor);
        }

        public static string? GetHeader(this HttpContext context, string headerName)
        {
            if (!context.Request.Headers.TryGetValue(headerName, out var result))
                return null;
            // A present header with zero values yields an empty string, which callers can tell
            // apart from the null returned for an absent header.
            return result.Count == 0 ? string.Empty : result[0];
        }

        public static bool TryGetHeaderValue(this HttpContext context, string headerName, [NotNullWhen(true)] out string? headerValue)
        {
            headerValue = null;
            if (!context.Request.Headers.TryGetValue(headerName, out var result))
                return false;

            // Unlike GetHeader, a header present with no values reports false here, since
            // FirstOrDefault yields null.
            headerValue = result.FirstOrDefault();
            return headerValue != null;
        }

        public static LogContextScope CreateLogContextWithHttpHeaders(this HttpContext httpContext)
        {
            var logProperties = ExtractHeaderLogProperties(httpContext);
            return LogContextScope.Create(logProperties);
        }

        public static IReadOnlyCollection<(string PropertyName, object PropertyValue)> ExtractHeaderLogProperties(this HttpContext httpContext)
        {
            // Only headers that are present add a pair, so the list holds between zero and five
            // entries.
            var result = new List<(string, object)>();
            var reqHeaders = httpContext.Request.Headers;

            AddHeader(result, reqHeaders, HeaderIsProxy, nameof(ProxyInfo.IsViaProxy));
            AddHeader(result, reqHeaders, HeaderIsTor, nameof(ProxyInfo.IsViaTor));

            AddHeader(result, reqHeaders, HeaderCountry, nameof(GeoLocation.Country));
            // Region is logged as CountryRegion, matching the GetCountryRegion getter rather than
            // the GeoLocation property name Region.
            AddHeader(result, reqHeaders, HeaderRegion, "CountryRegion");
            AddBase64Header(result, reqHeaders, HeaderCity, nameof(GeoLocation.City));
            return result;
        }

        private static void AddHeader(ICollection<(string PropertyName, object PropertyValue)> properties, IHeaderDictionary headers, string headerName, string propertyName)
        {
            if (!headers.TryGetValue(headerName, out var headerValue))
                return;
            properties.Add((propertyName, ToLogValue(headerValue)));
        }

        /// <summary>
        /// One value logs as a string and several as an array; zero values log as null despite the
        /// non-nullable object type.
        /// </summary>
        private static object ToLogValue(Microsoft.Extensions.Primitives.StringValues headerValue) =>
            headerValue.Count switch
            {
                0 => null!,
                1 => headerValue[0]!,
                _ => headerValue.ToArray()!
            };

        private static void AddBase64Header(ICollection<(string PropertyName, object PropertyValue)> properties, IHeaderDictionary headers, string headerName, string propertyName)
        {
            // Unlike AddHeader, a city header with no values adds nothing, and only its first
            // value is decoded.
            if (!headers.TryGetValue(headerName, out var headerValue) || headerValue.Count <= 0)
                return;
            properties.Add((propertyName, DecodeBase64String(headerValue)!));
        }

        private static string? DecodeBase64String(Microsoft.Extensions.Primitives.StringValues headerValue)
        {
            // Any failure, such as text that is not valid Base64, yields the fixed string
            // "decoding error" instead of throwing.
            try
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(headerValue[0]!));
            }
            catch (Exception)
            {
                return "decoding error";
            }
        }
    }
}
