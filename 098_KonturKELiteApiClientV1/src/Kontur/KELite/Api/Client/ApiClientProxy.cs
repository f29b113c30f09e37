/*
 * Sends JSON requests through HttpWebRequest for the KELite API clients. Get, Post and Patch all
 * go through Send, which sets the method, the Accept header, the timeout and the constructor's
 * fixed headers. When the verb carries a body, Send writes it as UTF-8 JSON, and it reads the
 * answer as UTF-8 text. An HTTP error answer becomes KELiteApiException carrying the status and
 * body text. A blank answer yields default(T); any other text is deserialized with the shared JSON
 * settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using JetBrains.Annotations;
using Kontur.Api.Formatters.Json;
using Newtonsoft.Json;

namespace Kontur.KELite.Api.Client
{
    /// <summary>
    /// Sends the requests of the KELite API clients: the body and the answer in the Web API's JSON.
    /// </summary>
    public interface IApiClientProxy
    {
        T Get<T>([NotNull] Uri uri);
        TResponse Post<TRequest, TResponse>([NotNull] Uri uri, TRequest body);
        void Patch<TRequest>([NotNull] Uri uri, TRequest body);
    }

    /// <summary>
    /// HTTP for the KELite API: JSON in and out, the given headers (authorization) on every request; an answer
    /// other than 2xx becomes KELiteApiException with the status and the answer's text.
    /// </summary>
    public class ApiClientProxy : IApiClientProxy
    {
        /// <summary>
        /// Null headers become an empty dictionary, so Send can loop over them without a check;
        /// timeout goes to HttpWebRequest.Timeout in milliseconds and is 100000 by default.
        /// </summary>
        public ApiClientProxy([CanBeNull] IDictionary<string, string> headers = null, int timeout = 100000)
        {
            this.headers = headers ?? new Dictionary<string, string>();
            this.timeout = timeout;
        }

        public T Get<T>(Uri uri) => Send<T>(uri, "GET", null, false);

        public TResponse Post<TRequest, TResponse>(Uri uri, TRequest body) => Send<TResponse>(uri, "POST", body, true);

        /// <summary>
        /// Patch deserializes into object and discards the result, so any answer body is read but
        /// unused.
        /// </summary>
        public void Patch<TRequest>(Uri uri, TRequest body) => Send<object>(uri, "PATCH", body, true);

        private T Send<T>(Uri uri, string method, object body, bool hasBody)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));
            var request = (HttpWebRequest)WebRequest.Create(uri);
            request.Method = method;
            request.Accept = "application/json";
            request.Timeout = timeout;
            foreach (var header in headers)
                request.Headers[header.Key] = header.Value;
            if (hasBody)
            {
                // The body is serialized even when null, in which case JsonConvert produces the
                // text null and that is sent.
                var data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body, settings));
                request.ContentType = "application/json; charset=utf-8";
                // ContentLength is set before GetRequestStream, because the length has to be known
                // before the body stream is opened.
                request.ContentLength = data.Length;
                using (var stream = request.GetRequestStream())
                    stream.Write(data, 0, data.Length);
            }

            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response is HttpWebResponse errorResponse)
            {
                using (errorResponse)
                    throw new KELiteApiException(method, uri, errorResponse.StatusCode, ReadText(errorResponse), e);
            }
            using (response)
            {
                var text = ReadText(response);
                // Blank or missing text gives default(T), for example null for a reference type;
                // ReadText returns null when the response has no stream.
                if (string.IsNullOrWhiteSpace(text))
                    return default(T);
                return JsonConvert.DeserializeObject<T>(text, settings);
            }
        }

        private static string ReadText(WebResponse response)
        {
            using (var stream = response.GetResponseStream())
            {
                if (stream == null)
                    return null;
                using (var reader = new StreamReader(stream, Encoding.UTF8))
                    return reader.ReadToEnd();
            }
        }

        private readonly IDictionary<string, string> headers;
        private readonly int timeout;
        private readonly JsonSerializerSettings settings = JsonSettingsProvider.GetSettings();
    }

    /// <summary>
    /// The KELite API answered with an error status.
    /// </summary>
    public class KELiteApiException : Exception
    {
        public KELiteApiException(string method, Uri uri, HttpStatusCode statusCode, string content, Exception innerException)
            : base($"{method} {uri}: {(int)statusCode} {statusCode}. {content}", innerException)
        {
            StatusCode = statusCode;
            Content = content;
        }

        public HttpStatusCode StatusCode { get; }
        public string Content { get; }
    }
}
