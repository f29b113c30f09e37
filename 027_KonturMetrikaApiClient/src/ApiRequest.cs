/*
 * Immutable description of one call: HTTP method, path, optional payload, optional cluster request
 * strategy and optional content type. Instances come from the factory methods, which reject a null
 * path. The payload overloads of Put and Post also reject a null payload, and GET and HEAD carry
 * no body. A null strategy or content type is passed on as is, and ApiClient then falls back to
 * the options' default content type.
 */
using System;
using System.Net.Http.Headers;
using Vostok.Clusterclient.Core.Strategies;

namespace Kontur.Metrika.ApiClient
{
    public readonly struct ApiRequest
    {
        public static ApiRequest Get(
            Uri path,
            IRequestStrategy requestStrategy = null) =>
            path == null
                ? throw new ArgumentNullException(nameof(path))
                : new ApiRequest("GET", path, payload: null, requestStrategy);

        public static ApiRequest Head(
            Uri path,
            IRequestStrategy requestStrategy = null) =>
            path == null
                ? throw new ArgumentNullException(nameof(path))
                : new ApiRequest("HEAD", path, payload: null, requestStrategy);

        /// <summary>
        /// For a value-type T the null check never fires, and the payload is boxed into the
        /// object-typed Payload.
        /// </summary>
        public static ApiRequest Put<T>(
            Uri path,
            T payload,
            IRequestStrategy requestStrategy = null,
            MediaTypeHeaderValue contentType = null) =>
            path == null
                ? throw new ArgumentNullException(nameof(path))
                : payload == null
                    ? throw new ArgumentNullException(nameof(payload))
                    : new ApiRequest("PUT", path, payload, requestStrategy, contentType);

        /// <summary>
        /// A PUT without a body, so ApiClient sends no Content-Type header for it.
        /// </summary>
        public static ApiRequest Put(
            Uri path,
            IRequestStrategy requestStrategy = null) =>
            path == null
                ? throw new ArgumentNullException(nameof(path))
                : new ApiRequest("PUT", path, payload: null, requestStrategy);

        public static ApiRequest Post<T>(
            Uri path,
            T payload,
            IRequestStrategy requestStrategy = null,
            MediaTypeHeaderValue contentType = null) =>
            path == null
                ? throw new ArgumentNullException(nameof(path))
                : payload == null
                    ? throw new ArgumentNullException(nameof(payload))
                    : new ApiRequest("POST", path, payload, requestStrategy, contentType);

        public static ApiRequest Post(
            Uri path,
            IRequestStrategy requestStrategy = null) =>
            path == null
                ? throw new ArgumentNullException(nameof(path))
                : new ApiRequest("POST", path, payload: null, requestStrategy);

        /// <summary>
        /// The content type defaults to null so that the factories without a payload can omit it.
        /// </summary>
        private ApiRequest(
            string method,
            Uri path,
            object payload,
            IRequestStrategy requestStrategy,
            MediaTypeHeaderValue contentType = null)
        {
            Method = method;
            Path = path;
            Payload = payload;
            RequestStrategy = requestStrategy;
            ContentType = contentType;
        }

        public string Method { get; }
        public Uri Path { get; }
        /// <summary>
        /// Kept as object, so ApiClient serializes it by its runtime type, not by T.
        /// </summary>
        public object Payload { get; }
        public IRequestStrategy RequestStrategy { get; }
        public MediaTypeHeaderValue ContentType { get; }
    }
}
