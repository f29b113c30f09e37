/*
 * Collects everything needed to build one HTTP call: relative path segments, a method name and
 * query arguments for the URI, plus custom headers, content type, accept type, verb and an
 * optional byte range for the request. The static factories return instances preset for XML or
 * JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable 1591
namespace KE.API.Tools.Http
{
    public class HttpRequestParams : IHttpRequestParams
    {
        public HttpRequestParams(string methodName = null) : this(null, methodName)
        {
        }

        public HttpRequestParams(string[] pathComponents, string methodName = null, string webMethod = null)
        {
            RelativePath = pathComponents;
            Method = methodName;
            WebMethod = webMethod;
        }

        /// <summary>
        /// Replaces any range set earlier.
        /// </summary>
        public void SetRange(long from, long to)
        {
            Range = new Range(from, to);
        }
        /// <summary>
        /// Setting a name again overwrites its earlier value, and returning this lets calls be
        /// chained; AddCustomHeader behaves the same for headers.
        /// </summary>
        public IHttpRequestParams AddArg(string name, string value)
        {
            args[name] = value;
            return this;
        }

        public IHttpRequestParams AddCustomHeader(string name, string value)
        {
            headers[name] = value;
            return this;
        }

        public IDictionary<string, string> Args => args;

        public IDictionary<string, string> Headers => headers;

        public IList<string> RelativePath { get; private set; }

        public string Method { get; private set; }

        public string WebMethod { get; set; }

        public string ContentType { get; set; }

        public string Accept { get; set; }

        public Range Range { get; private set; }

        /// <summary>
        /// GetXmlHttpParams("utf-8") gives ContentType "application/xml; charset=utf-8" and Accept
        /// "application/xml"; with no charset, ContentType is just "application/xml".
        /// </summary>
        public static IHttpRequestParams GetXmlHttpParams(string charset = null)
        {
            return GetHttpParams(charset, "application/xml");
        }

        public static IHttpRequestParams GetJsonHttpParams()
        {
            return GetHttpParams("utf-8", "application/json");
        }

        private static IHttpRequestParams GetHttpParams(string charset, string mediaType)
        {
            // Only the media types in supportedRequestContentTypes are accepted; any other throws
            // ArgumentException.
            if (!supportedRequestContentTypes.Contains(mediaType))
                throw new ArgumentException("Неподдерживаемый content-type для запроса: " + (mediaType ?? "<NULL>"), nameof(mediaType));

            // Resolves to the single-argument constructor, so the result has no path segments and
            // no method name.
            var httpRequestParams = new HttpRequestParams(null);
            var headerValue = mediaType;
            if (charset != null)
                headerValue += "; charset=" + charset;

            httpRequestParams.ContentType = headerValue;
            httpRequestParams.Accept = mediaType;

            return httpRequestParams;
        }

        private readonly IDictionary<string, string> args = new Dictionary<string, string>();
        private readonly IDictionary<string, string> headers = new Dictionary<string, string>();

        private static readonly string[] supportedRequestContentTypes = { "application/xml", "application/json" };
    }
}
#pragma warning restore 1591
