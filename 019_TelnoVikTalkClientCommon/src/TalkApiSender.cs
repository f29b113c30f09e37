/*
 * Sends HTTP requests to an API whose base address, timeout, proxy and certificate flags, and auth
 * token come from an ITalkApiClientConfiguration, and wraps each reply in a TalkApiResponse. The
 * Get, Post, Put, Delete and Patch helpers all funnel into Send, which substitutes path variables,
 * appends query parameters, retries transient failures with Polly, and lets exceptions from the
 * last attempt reach the caller. SendWithoutExceptions follows the same path but turns
 * name-resolution and other exceptions into failed responses instead. Both build each attempt's
 * message with CreateRequest and interpret the reply with HandleResponse, which deserializes
 * success bodies and parses error bodies into TalkApiError.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using System.Web;
using Microsoft.Extensions.Logging;
using Polly;
using Polly.Extensions.Http;
using TelnoVik.Talk.Client.Common.Configuration;
using TelnoVik.Talk.Client.Common.Entities;
using TelnoVik.Talk.Client.Common.Requests;

namespace TelnoVik.Talk.Client.Common
{
    /// <summary>
    /// Keeps no per-request state: each call gets its own HttpClient from the factory, so one
    /// instance can serve concurrent calls with different configurations.
    /// </summary>
    internal class TalkApiSender : ITalkApiSender
    {
        /// <summary>
        /// Shared response options: web defaults (camelCase names, case-insensitive matching),
        /// enums read as camelCase strings with plain integers also accepted, and a resolver
        /// modifier applied to every type.
        /// </summary>
        private static readonly JsonSerializerOptions DefaultResponseSerializerOptions = new JsonSerializerOptions(JsonSerializerDefaults.Web)
        {
            Converters =
            {
                new JsonStringEnumConverter(JsonNamingPolicy.CamelCase, true),
            },
            TypeInfoResolver = new DefaultJsonTypeInfoResolver
            {
                Modifiers = { typeInfo =>
                {
                    // Clears the required flag on every property, so a response missing a member
                    // marked required still deserializes, leaving that member at its default
                    // instead of throwing.
                    foreach (var propertyInfo in typeInfo.Properties)
                        propertyInfo.IsRequired = false;
                }
                },
            }
        };

        public TalkApiSender(IHttpClientFactory httpClientFactory, ILogger<TalkApiSender> logger)
        {
            _httpClientFactory = httpClientFactory;
            _logger = logger;
        }

        /// <summary>
        /// Convenience overload that forwards every argument unchanged and supplies
        /// CancellationToken.None.
        /// </summary>
        public Task<TalkApiResponse<TResponse>> SendWithoutExceptions<TRequest, TResponse>(ITalkApiClientConfiguration clientConfiguration, HttpMethod method, string path, TRequest request = default, (string header, string value)[] headers = null, IPAddress realIpAddress = null, bool? withRetries = null, bool asStream = false, JsonSerializerOptions requestSerializerOptions = null, params (string key, string value)[] queryParameters)
            where TRequest : class
        {
            return SendWithoutExceptions<TRequest, TResponse>(clientConfiguration, method, path, request, headers, realIpAddress, withRetries, asStream, requestSerializerOptions, CancellationToken.None, queryParameters);
        }

        /// <summary>
        /// Never throws for HTTP or transport failures, only for a null configuration; every
        /// outcome comes back as a TalkApiResponse. Unlike Send it takes no path variables, so the
        /// path must already be final apart from the query string.
        /// </summary>
        public async Task<TalkApiResponse<TResponse>> SendWithoutExceptions<TRequest, TResponse>(ITalkApiClientConfiguration clientConfiguration, HttpMethod method, string path, TRequest request, (string header, string value)[] headers, IPAddress realIpAddress, bool? withRetries, bool asStream, JsonSerializerOptions requestSerializerOptions, CancellationToken cancellationToken, params (string key, string value)[] queryParameters)
            where TRequest : class
        {
            if (clientConfiguration == null)
                throw new ArgumentNullException(nameof(clientConfiguration), "Не указана настройки доступа к внутренему API сервису.");

            // When the caller does not choose, POST is not retried and every other method is, e.g.
            // a GET with withRetries null gets up to RetryCount retries.
            withRetries ??= method != HttpMethod.Post;

            // The query string is appended first so that the logged reference below shows the full
            // address.
            path = ApplyQueryParameters(path, queryParameters);
            // Resolved against Url the same way HttpClient resolves the message's relative path
            // against BaseAddress, so the logged reference matches the address actually requested.
            var requestRef = $"{method} {new Uri(clientConfiguration.Url, path)}";
            using var client = CreateClient(clientConfiguration);

            // CreateRequest builds messages with a relative path, which only works because
            // BaseAddress is set here.
            client.BaseAddress = clientConfiguration.Url;
            if (clientConfiguration.Timeout != null)
                client.Timeout = clientConfiguration.Timeout.Value;

            // The delegate below catches its own exceptions, so the policy only ever sees results;
            // it retries any result with status 500 or higher or 408. RetryAsync(2) means at most
            // three attempts, and after the last one the final result is returned as is.
            var talkApiResponse = await Policy<TalkApiResponse<TResponse>>
                .HandleResult(result => (int) result.StatusCode >= 500 || result.StatusCode is HttpStatusCode.RequestTimeout)
                .RetryAsync(withRetries.Value ? RetryCount : 0)
                .ExecuteAsync(async () =>
                {
                    try
                    {
                        // A fresh message is built for each attempt because an HttpRequestMessage
                        // cannot be sent twice.
                        using var message = CreateRequest(method, path, request, headers, realIpAddress, clientConfiguration, requestSerializerOptions);
                        _logger.LogDebug("Отправлен запрос {requestRef}", requestRef);
                        // With asStream the call completes once headers arrive, so the body can be
                        // handed back as a stream instead of being buffered.
                        var httpCompletionOption = asStream ? HttpCompletionOption.ResponseHeadersRead : HttpCompletionOption.ResponseContentRead;
                        var response = await client.SendAsync(message, httpCompletionOption, cancellationToken);
                        TalkApiResponse<TResponse> handled = null;
                        try
                        {
                            handled = await HandleResponse<TResponse>(response, requestRef, asStream, requestSerializerOptions);
                            return handled;
                        }
                        finally
                        {
                            // A returned stream belongs to the caller, so the response stays open for it.
                            if (handled?.ResponseStream == null)
                                response.Dispose();
                        }
                    }
                    catch (HttpRequestException e) when (e.HttpRequestError == HttpRequestError.NameResolutionError)
                    {
                        // The result carries 400, which the retry predicate does not match, so an
                        // unknown host is not retried.
                        _logger.LogError(e, "Не смогли определить хост в запросе {requestRef}", requestRef);
                        return new TalkApiResponse<TResponse>
                        {
                            RequestRef = requestRef,
                            IsSuccessful = false,
                            Error = TalkApiError.UnknownHost,
                            StatusCode = HttpStatusCode.BadRequest,
                        };
                    }
                    catch (Exception e)
                    {
                        // Catches everything else, including JSON errors from HandleResponse and
                        // cancellation; the result carries 500, so the policy retries it while
                        // attempts remain.
                        _logger.LogError(e, "Возникла непредвиденная ошибка internal api на запросе {requestRef}", requestRef);
                        return new TalkApiResponse<TResponse>()
                        {
                            IsSuccessful = false,
                            Error = TalkApiError.UnknownError,
                            StatusCode = HttpStatusCode.InternalServerError
                        };
                    }
                });

            return talkApiResponse;
        }

        /// <summary>
        /// Sends a GET with no body; string is only a placeholder request type, and the body is
        /// deserialized into TResponse.
        /// </summary>
        public async Task<TalkApiResponse<TResponse>> Get<TResponse>(ITalkApiClientConfiguration config, string path, IDictionary<string, string> pathVariables = null, (string header, string value)[] headers = null, IPAddress realIpAddress = null, bool? withRetries = null, TimeSpan? timeout = null, JsonSerializerOptions serializerOptions = null, params (string key, string value)[] queryParameters)
        {
            return await Send<string, TResponse>(config, HttpMethod.Get, path, null, pathVariables, headers, realIpAddress, withRetries, timeout, false, serializerOptions, queryParameters);
        }

        /// <summary>
        /// Untyped GET: with string as the response type the body comes back as raw text, or as
        /// ResponseStream when asStream is set.
        /// </summary>
        public async Task<TalkApiResponse> Get(ITalkApiClientConfiguration config, string path, IDictionary<string, string> pathVariables = null, (string header, string value)[] headers = null, IPAddress realIpAddress = null, bool? withRetries = null, TimeSpan? timeout = null, bool asStream = false, params (string key, string value)[] queryParameters)
        {
            return await Send<string, string>(config, HttpMethod.Get, path, null, pathVariables, headers, realIpAddress, withRetries, timeout, asStream, null, queryParameters);
        }

        /// <summary>
        /// POST with a JSON or builder body; with withRetries left null it is not retried.
        /// </summary>
        public async Task<TalkApiResponse<TResponse>> Post<TRequest, TResponse>(ITalkApiClientConfiguration config, string path, TRequest request, IDictionary<string, string> pathVariables = null, (string header, string value)[] headers = null, IPAddress realIpAddress = null, bool? withRetries = null, TimeSpan? timeout = null, JsonSerializerOptions requestSerializerOptions = null, params (string key, string value)[] queryParameters)
            where TRequest : class
        {
            return await Send<TRequest, TResponse>(config, HttpMethod.Post, path, request, pathVariables, headers, realIpAddress, withRetries, timeout, false, requestSerializerOptions, queryParameters);
        }

        public async Task<TalkApiResponse> Post<TRequest>(ITalkApiClientConfiguration config, string path, TRequest request, IDictionary<string, string> pathVariables = null, (string header, string value)[] headers = null, IPAddress realIpAddress = null, bool? withRetries = null, TimeSpan? timeout = null, bool asStream = false, JsonSerializerOptions requestSerializerOptions = null, params (string key, string value)[] queryParameters)
            where TRequest : class
        {
            return await Send<TRequest, string>(config, HttpMethod.Post, path, request, pathVariables, headers, realIpAddress, withRetries, timeout, asStream, requestSerializerOptions, queryParameters);
        }

        /// <summary>
        /// POST with no body: the null request makes CreateRequest leave the message without
        /// content.
        /// </summary>
        public async Task<TalkApiResponse<TResponse>> Post<TResponse>(ITalkApiClientConfiguration config, string path, IDictionary<string, string> pathVariables = null, (string header, string value)[] headers = null, IPAddress realIpAddress = null, bool? withRetries = null, TimeSpan? timeout = null, JsonSerializerOptions requestSerializerOptions = null, params (string key, string value)[] queryParameters)
        {
            return await Send<string, TResponse>(config, HttpMethod.Post, path, null, pathVariables, headers, realIpAddress, withRetries, timeout, false, requestSerializerOptions, queryParameters);
        }

        public async Task<TalkApiResponse> Post(ITalkApiClientConfiguration config, string path, IDictionary<string, string> pathVariables = null, (string header, string value)[] headers = null, IPAddress realIpAddress = null, bool? withRetries = null, TimeSpan? timeout = null, bool asStream = false, JsonSerializerOptions requestSerializerOptions = null, params (string key, string value)[] queryParameters)
        {
            return await Send<string, string>(config, HttpMethod.Post, path, null, pathVariables, headers, realIpAddress, withRetries, timeout, asStream, requestSerializerOptions, queryParameters);
        }

        public async Task<TalkApiResponse<TResponse>> Put<TRequest, TResponse>(ITalkApiClientConfiguration config, string path, TRequest request, IDictionary<string, string> pathVariables = null, (string header, string value)[] headers = null, IPAddress realIpAddress = null, bool? withRetries = null, TimeSpan? timeout = null, JsonSerializerOptions requestSerializerOptions = null, params (string key, string value)[] queryParameters)
            where TRequest : class
        {
            return await Send<TRequest, TResponse>(config, HttpMethod.Put, path, request, pathVariables, headers, realIpAddress, withRetries, timeout, false, requestSerializerOptions, queryParameters);
        }

        public async Task<TalkApiResponse> Put<TRequest>(ITalkApiClientConfiguration config, string path, TRequest request, IDictionary<string, string> pathVariables = null, (string header, string value)[] headers = null, IPAddress realIpAddress = null, bool? withRetries = null, TimeSpan? timeout = null, JsonSerializerOptions requestSerializerOptions = null, params (string key, string value)[] queryParameters)
            where TRequest : class
        {
            return await Send<TRequest, string>(config, HttpMethod.Put, path, request, pathVariables, headers, realIpAddress, withRetries, timeout, false, requestSerializerOptions, queryParameters);
        }

        public async Task<TalkApiResponse<TResponse>> Put<TResponse>(ITalkApiClientConfiguration config, string path, IDictionary<string, string> pathVariables = null, (string header, string value)[] headers = null, IPAddress realIpAddress = null, bool? withRetries = null, TimeSpan? timeout = null, JsonSerializerOptions requestSerializerOptions = null, params (string key, string value)[] queryParameters)
        {
            return await Send<string, TResponse>(config, HttpMethod.Put, path, null, pathVariables, headers, realIpAddress, withRetries, timeout, false, requestSerializerOptions, queryParameters);
        }

        /// <summary>
        /// DELETE overloads pass no asStream or serializer options, so the body is buffered and the
        /// default response options apply; only the last one accepts query parameters.
        /// </summary>
        public async Task<TalkApiResponse> Delete(ITalkApiClientConfiguration config, string path, IDictionary<string, string> pathVariables = null, (string header, string value)[] headers = null, IPAddress realIpAddress = null, bool? withRetries = null, TimeSpan? timeout = null)
        {
            return await Send<string, string>(config, HttpMethod.Delete, path, null, pathVariables, headers, realIpAddress, withRetries, timeout);
        }

        public async Task<TalkApiResponse> Delete<TRequest>(ITalkApiClientConfiguration config, string path, TRequest request, IDictionary<string, string> pathVariables = null, (string header, string value)[] headers = null, IPAddress realIpAddress = null, bool? withRetries = null, TimeSpan? timeout = null)
            where TRequest : class
        {
            return await Send<TRequest, string>(config, HttpMethod.Delete, path, request, pathVariables, headers, realIpAddress, withRetries, timeout);
        }

        public async Task<TalkApiResponse<TResponse>> Delete<TRequest, TResponse>(ITalkApiClientConfiguration config, string path, TRequest request, IDictionary<string, string> pathVariables = null, (string header, string value)[] headers = null, IPAddress realIpAddress = null, bool? withRetries = null, TimeSpan? timeout = null)
            where TRequest : class
        {
            return await Send<TRequest, TResponse>(config, HttpMethod.Delete, path, request, pathVariables, headers, realIpAddress, withRetries, timeout);
        }

        public async Task<TalkApiResponse<TResponse>> Delete<TResponse>(ITalkApiClientConfiguration config, string path, IDictionary<string, string> pathVariables = null, (string header, string value)[] headers = null, IPAddress realIpAddress = null, bool? withRetries = null, TimeSpan? timeout = null, params (string key, string value)[] queryParameters)
        {
            return await Send<string, TResponse>(config, HttpMethod.Delete, path, null, pathVariables, headers, realIpAddress, withRetries, timeout, false, null, queryParameters);
        }

        /// <summary>
        /// PATCH overloads send a body and take no query parameters.
        /// </summary>
        public async Task<TalkApiResponse> Patch<TRequest>(ITalkApiClientConfiguration config, string path, TRequest request, IDictionary<string, string> pathVariables = null, (string header, string value)[] headers = null, IPAddress realIpAddress = null, bool? withRetries = null, TimeSpan? timeout = null, JsonSerializerOptions requestSerializerOptions = null)
            where TRequest : class
        {
            return await Send<TRequest, string>(config, HttpMethod.Patch, path, request, pathVariables, headers, realIpAddress, withRetries, timeout, false, requestSerializerOptions);
        }

        public async Task<TalkApiResponse<TResponse>> Patch<TRequest, TResponse>(ITalkApiClientConfiguration config, string path, TRequest request, IDictionary<string, string> pathVariables = null, (string header, string value)[] headers = null, IPAddress realIpAddress = null, bool? withRetries = null, TimeSpan? timeout = null, JsonSerializerOptions requestSerializerOptions = null)
            where TRequest : class
        {
            return await Send<TRequest, TResponse>(config, HttpMethod.Patch, path, request, pathVariables, headers, realIpAddress, withRetries, timeout, false, requestSerializerOptions);
        }

        /// <summary>
        /// Unlike SendWithoutExceptions, an exception from the last attempt (for example
        /// HttpRequestException or a timeout) propagates to the caller; only non-success status
        /// codes become failed responses.
        /// </summary>
        public async Task<TalkApiResponse<TResponse>> Send<TRequest, TResponse>(ITalkApiClientConfiguration clientConfiguration, HttpMethod method, string path, TRequest request = default, IDictionary<string, string> pathVariables = null, (string header, string value)[] headers = null, IPAddress realIpAddress = null, bool? withRetries = null, TimeSpan? timeout = null, bool asStream = false, JsonSerializerOptions requestSerializerOptions = null, params (string key, string value)[] queryParameters)
            where TRequest : class
        {
            if (clientConfiguration == null)
                throw new ArgumentNullException(nameof(clientConfiguration), "Не указана настройки доступа к внутреннему API сервису.");

            // Same default as SendWithoutExceptions: everything except POST may be retried.
            withRetries ??= method != HttpMethod.Post;

            using var client = CreateClient(clientConfiguration);

            client.BaseAddress = clientConfiguration.Url;

            // A per-call timeout takes precedence over the configured one; if neither is set the
            // HttpClient's own default applies.
            if (timeout != null)
            {
                client.Timeout = timeout.Value;
            }
            else if (clientConfiguration.Timeout != null)
            {
                client.Timeout = clientConfiguration.Timeout ?? default;
            }

            // Each {key} is replaced by its URL-encoded value, e.g. "users/{id}" with id "a b"
            // becomes "users/a+b", and a null value gives an empty segment. Every occurrence of a
            // placeholder is replaced, and a key with no placeholder in the path throws before
            // anything is sent.
            if (pathVariables != null)
                foreach (var keyValuePair in pathVariables)
                {
                    var newPath = path
                        .Replace("{" + keyValuePair.Key + "}", HttpUtility.UrlEncode(keyValuePair.Value ?? ""));
                    if (newPath == path)
                        throw new Exception($"Url path variable {keyValuePair.Key} не найдена");
                    path = newPath;
                }

            // Applied after substitution, so placeholders are looked up only in the path itself.
            path = ApplyQueryParameters(path, queryParameters);

            string requestRef = $"{method} {new Uri(clientConfiguration.Url, path)}";

            // Retries on HttpRequestException, status 500 or higher, and 408, up to RetryCount
            // times when retries are on; after the last attempt the final response is returned
            // even if it is still an error.
            var response = await HttpPolicyExtensions
                .HandleTransientHttpError()
                .RetryAsync(withRetries.Value ? RetryCount : 0)
                .ExecuteAsync(async () =>
                {
                    try
                    {
                        // Built anew for each attempt, since a sent HttpRequestMessage cannot be
                        // reused.
                        using var message = CreateRequest(method, path, request, headers, realIpAddress,
                            clientConfiguration, requestSerializerOptions);
                        _logger.LogDebug("Отправлен запрос {requestRef}", requestRef);
                        var httpCompletionOption = asStream ? HttpCompletionOption.ResponseHeadersRead : HttpCompletionOption.ResponseContentRead;
                        var attemptResponse = await client
                            .SendAsync(message, httpCompletionOption);
                        // Logs the statuses the retry policy treats as transient so every failed
                        // attempt is visible, not only the last.
                        if ((int) attemptResponse.StatusCode >= 500 || attemptResponse.StatusCode is HttpStatusCode.RequestTimeout)
                            _logger.LogWarning("Ошибка запроса {requestRef} - {statusCode} {statusMessage}", requestRef,
                                (int) attemptResponse.StatusCode, attemptResponse.ReasonPhrase);
                        return attemptResponse;
                    }
                    catch (Exception e)
                    {
                        // Rethrown so the policy can count it as transient and retry; once
                        // attempts run out the exception reaches the caller.
                        _logger.LogWarning(e, "Ошибка запроса {requestRef}", requestRef);
                        throw;
                    }
                });

            // Only the final attempt's response is interpreted; earlier ones were consumed by the
            // retry loop.
            var talkApiResponse = await HandleResponse<TResponse>(response, requestRef, asStream, requestSerializerOptions);

            return talkApiResponse;
        }

        /// <summary>
        /// Virtual so a subclass can change how messages are built. The path stays relative and is
        /// resolved against the client's BaseAddress.
        /// </summary>
        protected virtual HttpRequestMessage CreateRequest<TRequest>(HttpMethod method, string path, TRequest request, (string header, string value)[] headers, IPAddress realIpAddress, ITalkApiClientConfiguration clientConfiguration, JsonSerializerOptions requestSerializerOptions = null)
        {
            var httpRequest = new HttpRequestMessage(method, path);

            // An ITalkRequestBuilder supplies its own content; any other non-null request is
            // serialized to JSON with the given options, or the serializer defaults when they are
            // null.
            if (request != null)
                httpRequest.Content = request switch
                {
                    ITalkRequestBuilder builder => builder.Build(),
                    _ => JsonContent.Create(request, options: requestSerializerOptions)
                };

            // Caller headers use Add, which validates them and throws for malformed values or
            // content-level names such as Content-Type, while the auth and IP headers below skip
            // validation.
            if (headers != null)
                foreach (var (key, value) in headers)
                    httpRequest.Headers.Add(key, value);

            // Each token type maps to one header and prefix; a type matched by no case adds no
            // auth header.
            switch (clientConfiguration.AuthTokenType)
            {
                case AuthTokenType.ApiKey:
                    httpRequest.Headers.TryAddWithoutValidation("X-API-Key", clientConfiguration.AuthToken);
                    break;
                case AuthTokenType.BearerToken:
                    httpRequest.Headers.TryAddWithoutValidation("Authorization", "Bearer " + clientConfiguration.AuthToken);
                    break;
                case AuthTokenType.Session:
                    httpRequest.Headers.TryAddWithoutValidation("Authorization", "Session " + clientConfiguration.AuthToken);
                    break;
                case AuthTokenType.AuthToken:
                    httpRequest.Headers.TryAddWithoutValidation("X-Auth-Token", clientConfiguration.AuthToken);
                    break;
                case AuthTokenType.EntryToken:
                    httpRequest.Headers.TryAddWithoutValidation("Authorization", "Entry " + clientConfiguration.AuthToken);
                    break;
                case AuthTokenType.KonturApiKey:
                    httpRequest.Headers.TryAddWithoutValidation("X-Kontur-Apikey", clientConfiguration.AuthToken);
                    break;
            }

            // Forwards the end client's address in X-Real-IP when one is given.
            if (realIpAddress != null)
                httpRequest.Headers.TryAddWithoutValidation("X-Real-IP", realIpAddress.ToString());

            return httpRequest;
        }

        /// <summary>
        /// Turns a response into a TalkApiResponse: success bodies become typed values or a stream,
        /// failure bodies are logged and parsed into TalkApiError.
        /// </summary>
        private async Task<TalkApiResponse<TResponse>> HandleResponse<TResponse>(HttpResponseMessage httpResponseMessage, string requestRef, bool asStream, JsonSerializerOptions responseSerializerOptions)
        {
            // Covers 2xx codes. With asStream, Response stays default and the caller owns
            // ResponseStream; otherwise the whole body is read and deserialized with the caller's
            // options or the shared defaults.
            if (httpResponseMessage.IsSuccessStatusCode)
            {
                return new TalkApiResponse<TResponse>
                {
                    RequestRef = requestRef,
                    IsSuccessful = true,
                    StatusCode = httpResponseMessage.StatusCode,
                    Response = asStream ? default : ToResponse<TResponse>(await httpResponseMessage.Content.ReadAsStringAsync(), responseSerializerOptions ?? DefaultResponseSerializerOptions),
                    ResponseStream = asStream ? await httpResponseMessage.Content.ReadAsStreamAsync() : null,
                };
            }

            // On failure the body is always read as text, both for the log line and for error
            // parsing.
            var rawResponse = await httpResponseMessage.Content.ReadAsStringAsync();
            var traceId = string.Empty;

            // Only the first value of the trace header is logged; without the header traceId stays
            // empty.
            if (httpResponseMessage.Headers.Contains("x-otel-trace"))
                traceId = httpResponseMessage.Headers.GetValues("x-otel-trace").First();
            _logger.LogWarning("Получен ответ {statusCode} '{statusMessage}' на запрос {requestRef} тело {rawResponse} traceId {traceId}",
                (int) httpResponseMessage.StatusCode, httpResponseMessage.ReasonPhrase, requestRef, rawResponse, traceId);
            // May be null when the body is empty or is not valid JSON for TalkApiError.
            var error = CreateError(rawResponse);

            return new TalkApiResponse<TResponse>
            {
                RequestRef = requestRef,
                IsSuccessful = false,
                StatusCode = httpResponseMessage.StatusCode,
                StatusMessage = httpResponseMessage.ReasonPhrase,
                Error = error
            };
        }

        /// <summary>
        /// Virtual so a subclass can parse its own error format; an empty or null body gives null
        /// instead of a parse attempt.
        /// </summary>
        protected virtual TalkApiError CreateError(string responseString)
        {
            return string.IsNullOrEmpty(responseString) ? null : TryDeserializeJson<TalkApiError>(responseString);
        }

        /// <summary>
        /// Throws JsonException for malformed JSON; Send passes that to its caller, while
        /// SendWithoutExceptions turns it into a 500 result.
        /// </summary>
        private TResponse ToResponse<TResponse>(string responseString, JsonSerializerOptions responseSerializerOptions)
        {
            // A string response type returns the raw body, even when it is empty.
            if (typeof(TResponse) == typeof(string))
                return (TResponse) (object) responseString;

            if (string.IsNullOrEmpty(responseString))
                return default;

            // For a non-string type, an empty body yields default; otherwise the body is
            // deserialized with the given options.
            return JsonSerializer.Deserialize<TResponse>(responseString, responseSerializerOptions);
        }

        /// <summary>
        /// Always uses the shared default options. Only JsonException is caught and logged, giving
        /// default; any other exception propagates.
        /// </summary>
        protected TObject TryDeserializeJson<TObject>(string responseString)
        {
            try
            {
                return JsonSerializer.Deserialize<TObject>(responseString, DefaultResponseSerializerOptions);
            }
            catch (JsonException e)
            {
                _logger.LogWarning(e, "Не удалось десериализовать ответ, response: {responseString}", responseString);
            }

            return default;
        }

        /// <summary>
        /// Keys are appended as given and values are escaped, e.g. ("q","a b"),("n",null) gives
        /// "q=a%20b&amp;n="; an empty array returns the path unchanged.
        /// </summary>
        private static string ApplyQueryParameters(string path, (string key, string value)[] queryParameters)
        {
            if (queryParameters.Length > 0)
            {
                var sb = new StringBuilder();
                foreach (var (key, value) in queryParameters)
                {
                    if (sb.Length != 0)
                        sb.Append("&");
                    sb.Append(key).Append("=").Append(Uri.EscapeDataString(value ?? ""));
                }

                // Joins with & when the path already has a query, e.g. "list?x=1" becomes
                // "list?x=1&q=a%20b".
                path = path.Contains('?') ? $"{path}&{sb}" : $"{path}?{sb}";
            }

            return path;
        }

        /// <summary>
        /// Picks a named client from the proxy and certificate flags, e.g. proxy on with validation
        /// on gives "WithProxy.ValidateServerCertificate".
        /// </summary>
        private HttpClient CreateClient(ITalkApiClientConfiguration clientConfiguration)
        {
            var clientName = (clientConfiguration.UseWebProxy, clientConfiguration.IgnoreCertificateValidation) switch
            {
                (true, true) => "WithProxy.NoValidateServerCertificate", (true, false) => "WithProxy.ValidateServerCertificate", (false, true) => "NoValidateServerCertificate", _ => ""
            };

            // With both flags off the name is empty and the factory's default client is used.
            return string.IsNullOrEmpty(clientName) ? _httpClientFactory.CreateClient() : _httpClientFactory.CreateClient(clientName);
        }

        private readonly IHttpClientFactory _httpClientFactory;
        private readonly ILogger<TalkApiSender> _logger;
        /// <summary>
        /// Retries after the first attempt, so at most three attempts per call.
        /// </summary>
        private const int RetryCount = 2;
    }
}
