/*
 * Calls a certificate-based authentication service in two steps. AuthByCert sends certificate
 * bytes and gets an approve request; ApproveCert sends the decrypted key to a given link and gets
 * a session id. Both build the request through the injected connector with AppendApiKeyHeader and
 * fetch it through GetResponse, which also yields error responses. They then switch on the HTTP
 * status and deserialize the JSON body. HTTP error statuses come back as error results, not
 * exceptions.
 */
using System;
using System.Net;
using KE.API.Tools.Http;
using log4net;
using TelnoVik.LIT.KELite.Tools.Exceptions;
using TelnoVik.LIT.KELite.Tools.Json;

namespace KE.API.Auth.Sid
{
    public class AuthV5Client : IAuthV5Client
    {
        public AuthV5Client(IHttpConnectorBase httpConnector, IJsonSerializerWrapper jsonSerializer)
        {
            this.jsonSerializer = jsonSerializer ?? throw new ArgumentNullException(nameof(jsonSerializer));
            this.httpConnector = httpConnector ?? throw new ArgumentNullException(nameof(httpConnector));
        }

        public AuthByCertResponse AuthByCert(string authServiceHref, byte[] certificate)
        {
            if (string.IsNullOrWhiteSpace(authServiceHref))
            {
                throw new ArgumentNullOrWhitespaceException(nameof(authServiceHref));
            }

            if (certificate == null)
            {
                throw new ArgumentNullException(nameof(certificate));
            }

            log.Debug("AuthV5Client. AuthByCert request sending");
            // The path is appended by plain string concatenation, so a trailing slash on the base
            // stays in front of it.
            var request = httpConnector.CreateRequest(new Uri(authServiceHref + AUTH_BY_CERT_URL), certificate, AppendApiKeyHeader);
            // GetResponse may return null; using accepts null. The response is disposed after its
            // body has been read.
            using (var webResponse = GetResponse(request))
            {
                var response = TryCastToHttpWebResponse(webResponse);
                // A missing or non-HTTP response has no status to inspect, so it maps to
                // UnknownError.
                if (response == null)
                {
                    return AuthByCertResponse.CreateError(AuthByCertError.UnknownError);
                }
                log.Debug($"{nameof(AuthV5Client)}. AuthByCert response code '{response.StatusCode}'");
                // 200 carries the approve request, 403 an error code, and 406 an error code plus a
                // message.
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        return AuthByCertResponse.CreateSuccessful(
                            Deserialize<ApproveRequestAuthV5>(response));
                    case HttpStatusCode.Forbidden:
                        return AuthByCertResponse.CreateError(
                            Deserialize<ErrorAuthByCertV5>(response).Code);
                    case HttpStatusCode.NotAcceptable:
                        var error = Deserialize<ErrorAuthByCertAndMsgV5>(response);
                        return AuthByCertResponse.CreateError(error.Code, error.Message);
                    // Any other status, such as 500, gives UnknownError without reading the body.
                    default:
                        return AuthByCertResponse.CreateError(AuthByCertError.UnknownError);
                }
            }
        }

        public ApproveCertResponse ApproveCert(string approveCertHref, byte[] decryptedKey)
        {
            if (string.IsNullOrWhiteSpace(approveCertHref))
            {
                throw new ArgumentNullOrWhitespaceException(nameof(approveCertHref));
            }

            if (decryptedKey == null)
            {
                throw new ArgumentNullException(nameof(decryptedKey));
            }

            log.Debug("AuthV5Client. ApproveCert request sending");
            // The href is used unchanged as an absolute URI; new Uri throws UriFormatException for
            // a relative string.
            var request = httpConnector.CreateRequest(new Uri(approveCertHref), decryptedKey, AppendApiKeyHeader);
            using (var webResponse = GetResponse(request))
            {
                var response = TryCastToHttpWebResponse(webResponse);
                if (response == null)
                {
                    return ApproveCertResponse.CreateError(ApproveCertError.UnknownError);
                }
                log.Debug($"{nameof(AuthV5Client)}. ApproveCert response code '{response.StatusCode}'");
                // 200 carries the session id and 403 an error code. Every other status gives
                // UnknownError.
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        var info = Deserialize<AuthResultV5>(response);
                        return ApproveCertResponse.CreateSuccessful(info.Sid);
                    case HttpStatusCode.Forbidden:
                        var error = Deserialize<ErrorApproveCertV5>(response);
                        return ApproveCertResponse.CreateError(error.Code);
                    default:
                        return ApproveCertResponse.CreateError(ApproveCertError.UnknownError);
                }
            }
        }

        /// <summary>
        /// Passed as a callback to CreateRequest, so both calls send the API key header.
        /// </summary>
        private void AppendApiKeyHeader(HttpWebRequest request)
        {
            const string sidApiKey = "<SID_API_KEY>";
            request.Headers.Add("X-Kontur-Apikey", sidApiKey);
        }

        /// <summary>
        /// If the connector throws a WebException, its attached response, which may be null, is
        /// returned instead. Other exceptions propagate.
        /// </summary>
        private WebResponse GetResponse(HttpWebRequest request)
        {
            try
            {
                return httpConnector.GetLoggedResponse(request);
            }
            catch (WebException ex)
            {
                return ex.Response;
            }
        }

        /// <summary>
        /// Returns null for both null and non-HTTP responses, logging which case occurred.
        /// </summary>
        private HttpWebResponse TryCastToHttpWebResponse(WebResponse response)
        {
            var result = response as HttpWebResponse;
            if (!(response is HttpWebResponse))
            {
                log.Error(response == null ? "Auth response is null" : $"Auth response is not HttpWebResponse. Type is {response.GetType().Name}");
            }
            return result;
        }

        /// <summary>
        /// Disposes only the body stream. The response is disposed by the caller's using block.
        /// </summary>
        private T Deserialize<T>(WebResponse response)
        {
            using (var stream = response.GetResponseStream())
            {
                return jsonSerializer.Deserialize<T>(stream);
            }
        }

        private const string AUTH_BY_CERT_URL = "/authenticate-by-cert?free=false";

        private readonly IHttpConnectorBase httpConnector;
        private readonly IJsonSerializerWrapper jsonSerializer;

        private static readonly ILog log = LogManager.GetLogger("Core");
    }
}
