/*
 * Turns request parameters into a full URI under a fixed root and sends it through an
 * IHttpConnectorBase. Invoke first appends the relative path segments with CreateUri, then the
 * method name and query arguments with AddArgs. It also passes a callback that copies headers,
 * content type, accept, verb and range onto the request the connector builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web;

using KE.API.ExternApiService;
using KE.API.Tools;

using TelnoVik.LIT.KELite.Tools.Extensions;

namespace KE.API.Tools.Http
{
    public class HttpConnectorInvoker : IHttpConnectorInvoker
    {
        public HttpConnectorInvoker(IHttpConnectorBase httpConnector, Uri rootUri)
        {
            if (httpConnector == null)
                throw new ArgumentNullException("httpConnector");

            if (rootUri == null)
                throw new ArgumentNullException("rootUri");

            this.httpConnector = httpConnector;

            RootUri = rootUri;
        }

        public HttpResult Invoke(IHttpRequestParams httpRequestParams, byte[] body = null)
        {
            var httpUri = CreateUri(RootUri, httpRequestParams.RelativePath);
            httpUri = AddArgs(httpUri, httpRequestParams.Method, httpRequestParams.Args);
            return httpConnector.Invoke(httpUri, body, httpWebRequest => SetWebRequest(httpWebRequest, httpRequestParams));
        }

        internal static Uri AddArgs(Uri baseUri, string methodName, IEnumerable<KeyValuePair<string, string>> args)
        {
            if (string.IsNullOrEmpty(methodName))
            {
                if (args == null || !args.Any())
                {
                    return baseUri;
                }
            }

            if (args == null)
            {
                args = new Dictionary<string, string>();
            }

            var formattedParams = args.Select(param => string.Format(paramTemplate, param.Key, Uri.EscapeDataString(param.Value ?? string.Empty))).ToArray();
            var argsString = string.Join("&", formattedParams);
            var methodPathWithArgs = string.Format(methodTemplate, methodName ?? string.Empty, argsString);
            return new Uri(baseUri + methodPathWithArgs);
        }

        public Uri RootUri { get; }

        /// <summary>
        /// ContentType and Accept are assigned even when null, but the verb changes only for a
        /// non-empty WebMethod.
        /// </summary>
        private static void SetWebRequest(HttpWebRequest request, IHttpRequestParams httpRequestParams)
        {
            var headers = httpRequestParams.Headers;
            if (headers != null)
            {
                foreach (var header in headers)
                {
                    request.Headers.Add(header.Key, header.Value);
                }
            }
            request.ContentType = httpRequestParams.ContentType;
            request.Accept = httpRequestParams.Accept;
            if (!string.IsNullOrEmpty(httpRequestParams.WebMethod))
            {
                request.Method = httpRequestParams.WebMethod;
            }
            var range = httpRequestParams.Range;
            if (range != null)
            {
                request.AddRangeWithoutValidation(range.From, range.To);
            }
        }

        private static Uri CreateUri(Uri baseUri, IList<string> pathComponents)
        {
            if (pathComponents == null || pathComponents.Count == 0)
                return baseUri;

            if (string.IsNullOrWhiteSpace(pathComponents.First()))
                throw new ArgumentException("Первый сегмент относительного пути не может быть пустой строкой, пробелом или символом переноса строки", "pathComponents");

            var baseQueryParams = string.IsNullOrEmpty(baseUri.Query) ? null : HttpUtility.ParseQueryString(baseUri.Query);
            var baseUriWoQueryParams = baseQueryParams != null ? baseUri.GetUriWithoutQuery() : baseUri;

            var relativePath = string.Join("/", pathComponents.ToArray()) + "/";

            var uriWithNewPath = new Uri(AddFinalSlash(baseUriWoQueryParams), relativePath);
            return uriWithNewPath.AddQuery(baseQueryParams);
        }

        private static Uri AddFinalSlash(Uri uri)
        {
            var uriString = uri.ToString();
            if (uriString.EndsWith("/"))
                return uri;
            return new Uri(uriString + "/");
        }

        private const string paramTemplate = "{0}={1}";
        private const string methodTemplate = "{0}?{1}";
        private readonly IHttpConnectorBase httpConnector;
    }
}
