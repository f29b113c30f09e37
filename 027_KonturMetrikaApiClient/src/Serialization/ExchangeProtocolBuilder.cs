/*
 * Collects serializers in priority order for the selector. AddSerializer appends a serializer and
 * ignores one already present, and InsertSerializerToBegin puts it at the front.
 * BuildContentSerializerSelector registers them in list order. Because the selector returns the
 * first match, earlier entries win.
 */
using System.Collections.Generic;
using Vostok.Logging.Abstractions;
using Kontur.Metrika.ApiClient.Serialization.Serializers;

namespace Kontur.Metrika.ApiClient.Serialization
{
    internal class ExchangeProtocolBuilder : IExchangeProtocolBuilder
    {
        public IContentSerializerSelector BuildContentSerializerSelector()
        {
            var res = new ContentSerializerSelector();
            foreach (var serializer in serializers)
                res.AddSerializer(serializer);
            return res;
        }

        public IExchangeProtocolBuilder InsertSerializerToBegin(ITypesContentSerializer contentSerializer)
        {
            return InsertToBegin(contentSerializer);
        }

        public IExchangeProtocolBuilder InsertSerializerToBegin(IGenericContentSerializer contentSerializer)
        {
            return InsertToBegin(contentSerializer);
        }
        
        public IExchangeProtocolBuilder AddSerializer(ITypesContentSerializer contentSerializer)
        {
            return Add(contentSerializer);
        }

        public IExchangeProtocolBuilder AddSerializer(IGenericContentSerializer contentSerializer)
        {
            return Add(contentSerializer);
        }

        private IExchangeProtocolBuilder Add(IContentSerializer contentSerializer)
        {
            if (!serializers.Contains(contentSerializer))
                serializers.Add(contentSerializer);
            return this;
        }

        private IExchangeProtocolBuilder InsertToBegin(IContentSerializer contentSerializer)
        {
            // Removing first keeps a single copy, so inserting an already added serializer moves
            // it to the front. Example: Add(A), Add(B), InsertToBegin(B) leaves [B, A], so B wins
            // wherever both serve the same type or content type.
            serializers.Remove(contentSerializer);
            serializers.Insert(0, contentSerializer);
            return this;
        }

        private readonly List<IContentSerializer> serializers = new List<IContentSerializer>();
    }
}
