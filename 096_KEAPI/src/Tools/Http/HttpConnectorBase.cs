/*
 * Sends one HTTP request and returns its body, status code and a copy of its headers. Invoke wraps
 * InvokeWithToken in a MethodRepeater set up for proxy-authentication errors, and InvokeWithToken
 * wraps the request itself in a second MethodRepeater set up for server-authentication errors.
 * Each attempt calls CreateRequest, which applies the proxy, the cached authorization headers, the
 * caller's callback and the body, and then GetLoggedResponse, which logs whatever response
 * arrives. The authorization headers live in an instance field and are shared by every later
 * request made through the same object.
 */
using System;
using System.IO;
using System.Net;

using KE.API.Auth.Authenticators;
using KE.API.Auth.Common;
using KE.API.Auth.Proxy;
using KE.API.Auth.Tools;

using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Extensions;

namespace KE.API.Tools.Http
{
    public class HttpConnectorBase : IHttpConnectorBase
    {
        private readonly IProxyAuthenticationExceptionDetector proxyAuthErrorDetector;
        private readonly IAuthenticationExceptionDetector authenticationExceptionDetector;
        private readonly IAuthenticator authenticator;

        private readonly IHttpLogger logger;
        /// <summary>
        /// Request timeout in milliseconds, assigned to HttpWebRequest.Timeout; the default 120000
        /// is two minutes.
        /// </summary>
        private readonly int timeout;

        /// <summary>
        /// Null until SetAuthorizationHeaders pre-authenticates or the authenticator replaces the
        /// headers after an authentication error; from then on every request reuses them.
        /// </summary>
        private AuthorizationHeader[] authorizationHeaders;

        /// <summary>
        /// This constructor supplies the default proxy-authentication detector, and a null logger
        /// turns off request and response logging.
        /// </summary>
        public HttpConnectorBase(IAuthenticationExceptionDetector authenticationExceptionDetector, IAuthenticator authenticator, IHttpLogger logger = null, int timeout = 120000)
            : this(new ProxyAuthenticationExceptionDetector(), authenticationExceptionDetector, authenticator, logger, timeout)
        {
        }

        private HttpConnectorBase(IProxyAuthenticationExceptionDetector proxyAuthErrorDetector, IAuthenticationExceptionDetector authenticationExceptionDetector, IAuthenticator authenticator, IHttpLogger logger, int timeout = 120000)
        {
            this.proxyAuthErrorDetector = proxyAuthErrorDetector;
            this.authenticationExceptionDetector = authenticationExceptionDetector;
            this.authenticator = authenticator;
            this.logger = logger;
            this.timeout = timeout;
            WebProxyProvider = GetDefaultWebProxyProvider();
        }

        public HttpResult Invoke(Uri uri, byte[] requestData, Action<HttpWebRequest> changeHttpWebRequest)
        {
            // The outer repeater reacts only to exceptions the proxy detector recognises. For such
            // an exception it asks the proxy provider to authenticate and cancels if that fails.
            // It is configured with a repeat count of 3.
            return new MethodRepeater()
                   .OnException(exception => proxyAuthErrorDetector.IsDetected(exception))
                   .DoCancel(exception => !WebProxyProvider.TryAuthenticate())
                   .Repeat(3)
                   .Run(() => InvokeWithToken(uri, requestData, changeHttpWebRequest));
        }

        public HttpWebRequest CreateRequest(Uri uri, byte[] requestData, Action<HttpWebRequest> changeHttpWebRequest)
        {
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(uri);
            httpWebRequest.AutomaticDecompression = DecompressionMethods.GZip;
            httpWebRequest.Method = "GET";
            httpWebRequest.PreAuthenticate = true;
            httpWebRequest.AllowAutoRedirect = true;
            httpWebRequest.Credentials = CredentialCache.DefaultNetworkCredentials;
            httpWebRequest.Timeout = timeout;

            var webProxy = WebProxyProvider.GetWebProxy(uri);
            if (webProxy != null)
            {
                httpWebRequest.Proxy = webProxy;
            }

            SetAuthorizationHeaders(httpWebRequest);

            // The callback runs after the defaults, proxy and auth headers so it can override
            // them, and before SetRequestData so that a method it sets, such as PUT, is kept
            // rather than replaced by POST.
            if (changeHttpWebRequest != null)
            {
                changeHttpWebRequest(httpWebRequest);
            }

            // The body is written last because HttpWebRequest does not allow headers or
            // ContentLength to change once the request stream has been obtained.
            if (requestData != null)
            {
                SetRequestData(httpWebRequest, requestData);
            }

            if (logger != null)
            {
                logger.LogRequest(httpWebRequest);
            }
            return httpWebRequest;
        }

        /// <summary>
        /// When a WebException carries a server response, such as a 404 or 500, that response is
        /// logged in finally and the exception is then rethrown unchanged.
        /// </summary>
        public WebResponse GetLoggedResponse(HttpWebRequest httpWebRequest)
        {
            WebResponse webResponse = null;
            try
            {
                webResponse = httpWebRequest.GetResponse();
                return webResponse;
            }
            catch (WebException wex)
            {
                webResponse = wex.Response;
                throw;
            }
            finally
            {
                // wex.Response is null when no response arrived, for example on a timeout, so
                // nothing is logged then.
                if (logger != null && webResponse != null)
                {
                    logger.LogResponse(webResponse);
                }
            }
        }

        public IWebProxyProvider WebProxyProvider { get; set; }

        private IWebProxyProvider GetDefaultWebProxyProvider()
        {
            return new WebProxyProvider();
        }

        /// <summary>
        /// When the detector flags an exception, the authenticator builds new headers from the
        /// current ones and the exception, and these replace the cache; a null or empty result
        /// cancels further attempts.
        /// </summary>
        private HttpResult InvokeWithToken(Uri uri, byte[] requestData, Action<HttpWebRequest> changeHttpWebRequest)
        {
            return new MethodRepeater()
                   .OnException(IsSuitable)
                   .DoCancel(exception =>
                       {
                           authorizationHeaders = authenticator.Authenticate(authorizationHeaders, exception);
                           return authorizationHeaders == null || authorizationHeaders.Length == 0;
                       })
                   .Run(() =>
                       {
                           var httpWebRequest = CreateRequest(uri, requestData, changeHttpWebRequest);
                           using (var webResponse = GetLoggedResponse(httpWebRequest))
                           {
                               // The headers, status and body are copied out while the response is
                               // still open, because the using blocks dispose it on return;
                               // ContentLength is -1 when the server sends no length.
                               var headers = new WebHeaderCollection { webResponse.Headers };
                               var statusCode = GetHttpStatusCode(webResponse);
                               using (var stream = webResponse.GetResponseStream())
                               {
                                   return new HttpResult(stream.ReadData(), webResponse.ContentLength, statusCode, headers);
                               }
                           }
                       });
        }

        /// <summary>
        /// When nothing is cached and the authenticator supports pre-authentication, headers are
        /// first fetched with Authenticate(false) and cached; otherwise the request is sent without
        /// authorization headers.
        /// </summary>
        private void SetAuthorizationHeaders(WebRequest webRequest)
        {
            if (authorizationHeaders == null)
            {
                if (!authenticator.SupportsPreAuthentication)
                {
                    return;
                }
                
                authorizationHeaders = authenticator.Authenticate(false);
            }
             
            foreach (var header in authorizationHeaders)
            {
                webRequest.Headers.Add(header.Name, header.Value);
            }
        }

        /// <summary>
        /// Methods other than POST, PATCH and PUT are switched to POST, so a GET or DELETE carrying
        /// a body goes out as POST.
        /// </summary>
        private void SetRequestData(HttpWebRequest httpWebRequest, byte[] requestData)
        {
            if (MustSetMethodToPost(httpWebRequest))
                httpWebRequest.Method = "POST";

            httpWebRequest.ContentLength = requestData.Length;
            using (var requestStream = httpWebRequest.GetRequestStream())
            {
                requestStream.Write(requestData, 0, requestData.Length);
            }
        }

        private bool MustSetMethodToPost(HttpWebRequest httpWebRequest)
        {
            return httpWebRequest.Method != HttpVerb.Post.Name 
                   && httpWebRequest.Method != HttpVerb.Patch.Name 
                   && httpWebRequest.Method != HttpVerb.Put.Name;
        }

        /// <summary>
        /// Returns 0 when the response is not an HttpWebResponse.
        /// </summary>
        private static int GetHttpStatusCode(WebResponse webResponse)
        {
            var httpWebResponse = webResponse as HttpWebResponse;
            return httpWebResponse != null ? (int)httpWebResponse.StatusCode : 0;
        }

        private bool IsSuitable(Exception exception)
        {
            return authenticationExceptionDetector.NeedToAuthenticate(exception);
        }
    }
}
