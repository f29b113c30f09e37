/*
 * Collects the parts of one HTTP request through chained calls and turns them into an ApiRequest
 * on Build. The network factory creates it with method, path, token and accept already fixed.
 * Query parameters, headers, body, timeout and strategy are then set in any order, and each setter
 * returns the same builder. Each query key and each header name is accepted once, and empty keys
 * are skipped without error.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

using Vostok.Clusterclient.Core;
using Vostok.Clusterclient.Core.Strategies;
using Vostok.Logging.Abstractions;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking
{
    internal class ApiRequestBuilder : IRequestBuilder
    {
        public ApiRequestBuilder(HttpMethod httpMethod, string path, Guid authToken, string? accept, IClusterClient clusterClient,
            string?                      clientVersion,
            ILog?                        log,
            bool                         enableDebugLog, IUserInfoProvider? userInfoProvider)
        {
            this.httpMethod = httpMethod;
            this.path = path;
            this.authToken = authToken;
            this.accept = accept;
            this.clusterClient = clusterClient;
            this.clientVersion = clientVersion;
            this.log = log;
            this.enableDebugLog = enableDebugLog;
            this.userInfoProvider = userInfoProvider;
            body = null;
            // Unless overridden, a request gets a 10 000 ms timeout and the Forking3 strategy.
            timeoutMills = 10000;
            requestStrategy = Strategy.Forking3;
        }

        public IRequestBuilder AddQueryParameter<T>(string key, T value)
        {
            // The duplicate check runs before the empty-key check, so a second call with the same
            // key throws even if the value is identical.
            if (usedQueryParamsNames.Contains(key))
                throw new ArgumentException("Key " + key + " is already added to parameters");

            if (!string.IsNullOrEmpty(key))
            {
                // The value is stored as its ToString text, so a caller needing a fixed format,
                // such as DateTimeFormatExtensions.Format, must pass the already formatted string.
                queryParams.Add((key, value.ToString()));
                usedQueryParamsNames.Add(key);
            }

            return this;
        }

        public IRequestBuilder AddQueryParameter<T>(string key, T[] values)
        {
            if (usedQueryParamsNames.Contains(key))
                throw new ArgumentException("Key " + key + " is already added to parameters");

            if (!string.IsNullOrEmpty(key))
            {
                // Each element becomes its own pair under the same key: key "id" with values 1 and
                // 2 yields ("id","1") and ("id","2"). An empty array adds no pairs but still
                // reserves the key.
                foreach (var value in values)
                    queryParams.Add((key, value.ToString()));
                usedQueryParamsNames.Add(key);
            }

            return this;
        }

        public IRequestBuilder AddHeader(string key, string value)
        {
            // As with query keys, an existing header name throws while an empty name is ignored.
            if (headers.ContainsKey(key))
                throw new ArgumentException("Key " + key + " is already added to parameters");

            if (!string.IsNullOrEmpty(key))
                headers.Add(key, value);

            return this;
        }

        public IRequestBuilder SetTimeout(int timeoutInMills)
        {
            timeoutMills = timeoutInMills;
            return this;
        }

        /// <summary>
        /// Replaces body and content type together; passing null for both clears any earlier body,
        /// including one set by SetFileAsync.
        /// </summary>
        public IRequestBuilder SetBody(byte[]? bytes, string? contentTypeString)
        {
            contentType = contentTypeString;
            body = bytes;
            return this;
        }

        public IRequestBuilder SetRequestStrategy(IRequestStrategy strategy)
        {
            requestStrategy = strategy;
            return this;
        }

        public async Task<IRequestBuilder> SetFileAsync(string fileName, byte[] fileBody, string fileContentType)
        {
            using var multipartFormContent = new MultipartFormDataContent();
            using var fileContent          = new ByteArrayContent(fileBody);

            fileContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(fileContentType);
            multipartFormContent.Add(fileContent, "file", fileName);

            // The bytes are read before the using scopes dispose the content objects.
            var bytes = await multipartFormContent.ReadAsByteArrayAsync().ConfigureAwait(false);

            // The multipart content type carries the generated boundary, so it must come from this
            // content object; otherwise the body could not be split into its parts.
            SetBody(bytes, multipartFormContent.Headers.ContentType.ToString());

            return this;
        }

        public IRequest Build()
        {
            // The query list and header dictionary are passed as the same instances, so calling
            // the builder again after Build also changes what an already built request sends.
            return new ApiRequest(
                httpMethod,
                path,
                authToken,
                accept,
                contentType,
                queryParams,
                body,
                timeoutMills,
                requestStrategy,
                headers,
                clusterClient,
                clientVersion,
                log,
                enableDebugLog,
                userInfoProvider);
        }
        private readonly HashSet<string>           usedQueryParamsNames = new HashSet<string>();
        private readonly List<(string key, string value)> queryParams  = new List<(string key, string value)>();
        private readonly Dictionary<string, string> headers     = new Dictionary<string, string>();
        private readonly HttpMethod                httpMethod;
        private readonly string                    path;
        private readonly Guid                      authToken;
        private readonly string?                   accept;
        private readonly IClusterClient            clusterClient;
        private readonly string?                   clientVersion;

        private          byte[]?                   body;
        private          int                       timeoutMills;
        private          IRequestStrategy          requestStrategy;
        private          string?                   contentType;
        private readonly ILog?                     log;
        private readonly bool                      enableDebugLog;
        private readonly IUserInfoProvider?        userInfoProvider;
    }
}
