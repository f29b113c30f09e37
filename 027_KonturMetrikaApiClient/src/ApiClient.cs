/*
 * Turns an ApiRequest into a cluster request and sends it. SendAsync sets the Accept header from
 * the options and serializes any payload with the request's content type or the options' default.
 * It can log the serialized body, then sends with the request's own strategy. A serialization
 * failure returns an error response without sending anything. Otherwise the raw response is
 * wrapped together with the deserializer, so the caller can read it into a type later.
 */
using System;
using System.Threading.Tasks;
using Vostok.Clusterclient.Core;
using Vostok.Clusterclient.Core.Model;
using Vostok.Logging.Abstractions;
using Kontur.Metrika.ApiClient.Serialization;
using Kontur.Metrika.ApiClient.Results;

namespace Kontur.Metrika.ApiClient
{
    public class ApiClient : IApiClient
    {
        /// <summary>
        /// All five dependencies are required, so a null one throws at construction rather than on
        /// the first send.
        /// </summary>
        public ApiClient(
            IClusterClient clusterClient, 
            ApiClientOptions options,
            IResponseDeserializer responseDeserializer,
            IRequestSerializer requestSerializer,
            ILog log)
        {
            this.log = log ?? throw new ArgumentNullException(nameof(log));
            this.options = options ?? throw new ArgumentNullException(nameof(options));
            this.requestSerializer = requestSerializer ?? throw new ArgumentNullException(nameof(requestSerializer));
            this.clusterClient = clusterClient ?? throw new ArgumentNullException(nameof(clusterClient));
            this.responseDeserializer = responseDeserializer ?? throw new ArgumentNullException(nameof(responseDeserializer));
            debugging = new ApiClientDebugging(log);
        }

        public async Task<IApiResponse> SendRequestAsync(ApiRequest request)
        {
            // The Accept value is read from the options on every call, so a later change to
            // PreferredResponseContentTypes affects later requests.
            var headers = Headers.Empty.Set("Accept", options.GetAcceptHeaderValue());
            Request clusterRequest;
            if (request.Payload != null)
            {
                // A per-request content type wins over the options default.
                var contentType = request.ContentType ?? options.RequestDefaultContentType;
                var serializeResult = requestSerializer.SerializePayload(request.Payload, contentType);
                var (content, error) = serializeResult;
                if (error != null)
                    return ApiResponse.RequestSerializationError(error);

                if (options.Debugging.LogSerializedContent)
                    debugging.DumpSerializedContent(request.Payload.GetType(), contentType.ToString(), content);

                // Only the media type goes into the header, so parameters are dropped:
                // "application/json; charset=utf-8" becomes "application/json".
                headers = headers.Set("Content-Type", contentType.MediaType);
                clusterRequest = new Request(request.Method, request.Path, content, headers);
            }
            else
                clusterRequest = new Request(request.Method, request.Path, (Content)null, headers);

            var response = await clusterClient
                .SendAsync(
                    clusterRequest,
                    strategy: request.RequestStrategy)
                .ConfigureAwait(false);
            return new ApiResponse(response, responseDeserializer);
        }

        private readonly ILog log;
        private readonly ApiClientOptions options;
        private readonly IRequestSerializer requestSerializer;
        private readonly IClusterClient clusterClient;
        private readonly IResponseDeserializer responseDeserializer;
        private readonly ApiClientDebugging debugging;
    }
}
