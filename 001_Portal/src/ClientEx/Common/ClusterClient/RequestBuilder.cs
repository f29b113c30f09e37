/*
 * Builds a cluster client Request step by step. Headers and body go straight onto the immutable
 * Request, which is replaced after each change, while query parameters collect in a separate URL
 * builder. Build must come last, because it swaps the request's URL for the one assembled from the
 * starting URI and the appended query.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Vostok.Clusterclient.Core.Model;

namespace Portal.ClientEx.Common.ClusterClient
{
    internal class RequestBuilder
    {
        private readonly RequestUrlBuilder urlBuilder;
        private Request request;

        public RequestBuilder(string method, string uri = "", byte[] body = null)
        {
            urlBuilder = new RequestUrlBuilder(uri);
            // RelativeOrAbsolute accepts both a bare path and a full URL; an empty string gives an
            // empty relative URI.
            request = new Request(method, new Uri(uri, UriKind.RelativeOrAbsolute));
            if (body != null)
            {
                // A body given here gets no Content-Type header, unlike a body set through
                // SetBody.
                request = request.WithContent(body);
            }
        }

        public static RequestBuilder StartNew(string method, string uri = "")
        {
            return new RequestBuilder(method, uri);
        }

        public Request Build()
        {
            request = request.WithUrl(urlBuilder.Build());
            return request;
        }

        public RequestBuilder AppendToQuery<T>(string name, T value)
        {
            urlBuilder.AppendToQuery(name, value);
            return this;
        }

        /// <summary>
        ///     Adds uri query parameters.
        ///     <b>If parameter value equals null, it will be skipped.</b>
        /// </summary>
        /// <param name="name"></param>
        /// <param name="values"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public RequestBuilder AppendToQueryMany<T>(string name, IEnumerable<T> values)
        {
           if (values == null)
           {
               return this;
           }

           // Each value is appended under the same name, once per value, in the order given.
           foreach (var value in values)
           {
               urlBuilder.AppendToQuery(name, value);
           }

           return this;
        }

        public RequestBuilder AppendAcceptHeader(string value)
        {
            request = request.WithAcceptHeader(value);
            return this;
        }

        public RequestBuilder AppendHeader(string name, string value)
        {
            request = request.WithHeader(name, value);
            return this;
        }

        public RequestBuilder SetBody(byte[] entity)
        {
            // An existing Content-Type is kept; otherwise application/octet-stream is set.
            request = request.WithContentTypeHeader(request.Headers?.ContentType ?? ContentTypeNames.OctetStream)
                .WithContent(entity);
            return this;
        }

        public RequestBuilder SetBody(string entity)
        {
            return SetBody(entity, Encoding.UTF8);
        }

        public RequestBuilder SetBody(string entity, Encoding encoding)
        {
            // Since + binds tighter than ??, an existing Content-Type is kept as it is, with no
            // charset added. Otherwise it becomes text/plain with the encoding's body name, for
            // example text/plain; charset=utf-8 for UTF-8.
            request =
                request.WithContentTypeHeader(
                        request.Headers?.ContentType ?? ContentTypeNames.PlainText + "; charset=" + encoding.BodyName)
                    .WithContent(entity, encoding);

            return this;
        }
    }
}
