using System;
using System.Collections.Concurrent;
using System.IO;
using System.Xml.Serialization;
using KE.API.Tools.Http.Json;
using KE.API.Tools.Http.Xml;
using TelnoVik.LIT.KELite.Tools.Json;

namespace KE.API.Tools.Http
{
    /// <summary>
    /// Fetches a service description over HTTP and keeps it by address and type; any failure becomes
    /// ServiceDescriptionException.
    /// </summary>
    public abstract class ServiceDescriptionRetrieverBase<TBaseServiceDescriptor> : IServiceDescriptionRetriever<TBaseServiceDescriptor>
    {
        /// <summary>
        /// A null connector fails here, so Get never has to check it.
        /// </summary>
        protected ServiceDescriptionRetrieverBase(IHttpConnectorBase httpConnector)
        {
            this.httpConnector = httpConnector ?? throw new ArgumentNullException(nameof(httpConnector));
        }

        public TServiceDescription Get<TServiceDescription>(Uri uri, HttpRequestParams requestParams = null, bool useCache = true, bool ignoreLastUriSegmentIfItHasDot = true)
            where TServiceDescription : TBaseServiceDescriptor
        {
            // This check sits outside the try block, so a null uri surfaces as
            // ArgumentNullException rather than ServiceDescriptionException.
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));
            var requestUri = ignoreLastUriSegmentIfItHasDot ? uri.GetHostAndPath() : uri;
            // The key is the type's full name, a space, then the requested address. One address
            // read as two description types is fetched and cached twice.
            var key = typeof(TServiceDescription).FullName + " " + requestUri;
            // With useCache false the cache is not read, but a successful fetch still overwrites
            // the entry.
            if (useCache && cache.TryGetValue(key, out var cached))
                return (TServiceDescription)cached;
            try
            {
                var invoker = new HttpConnectorInvoker(httpConnector, requestUri);
                var result = invoker.Invoke(requestParams ?? CreateDefaultRequestParams());
                using (var stream = result.Data.GetStream())
                {
                    var description = Deserialize<TServiceDescription>(stream);
                    // A null result is never cached. It is reported as InvalidDataException and
                    // then wrapped below.
                    if (description == null)
                        throw new InvalidDataException("Пустое описание сервиса: " + requestUri);
                    // Two concurrent callers may both fetch the same key; the later write wins.
                    cache[key] = description;
                    return description;
                }
            }
            catch (Exception e)
            {
                // Every failure inside the try becomes ServiceDescriptionException with the
                // original as inner exception, including the empty-description case.
                throw new ServiceDescriptionException(e);
            }
        }

        protected abstract IHttpRequestParams CreateDefaultRequestParams();
        protected abstract T Deserialize<T>(Stream stream);

        private readonly IHttpConnectorBase httpConnector;
        /// <summary>
        /// Each instance has its own cache, and nothing here removes entries.
        /// </summary>
        private readonly ConcurrentDictionary<string, object> cache = new ConcurrentDictionary<string, object>();
    }

    public class XmlServiceDescriptionRetriever : ServiceDescriptionRetrieverBase<XmlServiceDescription>
    {
        public XmlServiceDescriptionRetriever(IHttpConnectorBase httpConnector)
            : base(httpConnector)
        {
        }

        protected override IHttpRequestParams CreateDefaultRequestParams() => HttpRequestParams.GetXmlHttpParams();

        protected override T Deserialize<T>(Stream stream) => (T)new XmlSerializer(typeof(T)).Deserialize(stream);
    }

    public class JsonServiceDescriptionRetriever : ServiceDescriptionRetrieverBase<JsonServiceDescription>
    {
        public JsonServiceDescriptionRetriever(IHttpConnectorBase httpConnector, IJsonSerializerWrapper jsonSerializer)
            : base(httpConnector)
        {
            this.jsonSerializer = jsonSerializer ?? throw new ArgumentNullException(nameof(jsonSerializer));
        }

        protected override IHttpRequestParams CreateDefaultRequestParams() => HttpRequestParams.GetJsonHttpParams();

        protected override T Deserialize<T>(Stream stream) => jsonSerializer.Deserialize<T>(stream);

        private readonly IJsonSerializerWrapper jsonSerializer;
    }
}
