/*
 * Picks a serializer for a given CLR type and media type. Serializers are indexed two ways:
 * type-specific ones by each CLR type they support, generic ones by each content type they
 * support. A serializer implementing both interfaces lands in both indexes. Lookup first tries the
 * exact type, asking each type-specific serializer whether it accepts the content type, and only
 * then takes the first generic serializer for that content type. Within each list the first
 * registered serializer wins, so registration order sets priority.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kontur.Metrika.ApiClient.Serialization
{
    internal class ContentSerializerSelector : IContentSerializerSelector
    {
        public ContentSerializerSelector()
        {
            contentTypeSerializersMap = new Dictionary<string, List<IGenericContentSerializer>>();
            payloadTypeSerializersMap = new Dictionary<Type, List<ITypesContentSerializer>>();
        }

        public void AddSerializer(IContentSerializer serializer)
        {
            if (serializer == null)
                throw new ArgumentNullException(nameof(serializer));
            // A serializer implementing only the base interface could never be found, so it is
            // rejected up front.
            if (!(serializer is IGenericContentSerializer) && !(serializer is ITypesContentSerializer))
                throw new ArgumentException($"Given serializer type {serializer.GetType()} is not supported", nameof(serializer));

            if (serializer is IGenericContentSerializer generic)
                foreach (var contentType in generic.SupportedContentTypes)
                    AddValue(contentTypeSerializersMap, contentType, generic);

            if (serializer is ITypesContentSerializer spec)
                foreach (var type in spec.SupportedTypes)
                    AddValue(payloadTypeSerializersMap, type, spec);
        }

        public IContentSerializer FindSerializer(Type targetType, string contentType)
        {
            if (targetType == null)
                throw new ArgumentNullException(nameof(targetType));
            if (contentType == null)
                throw new ArgumentNullException(nameof(contentType));
            if (string.IsNullOrWhiteSpace(contentType))
                throw new ArgumentException("Content type can't be empty or whitespace", nameof(contentType));

            // Matching is by exact type, so base classes and interfaces of targetType are not
            // tried.
            if (payloadTypeSerializersMap.TryGetValue(targetType, out var supportedSerializers))
            {
                // Example: with StringToContentSerializer and JsonContentSerializer registered,
                // (string, "application/json") returns the string serializer, because it accepts
                // every content type. A DTO type with "application/json" misses here and falls
                // through to the JSON serializer.
                var serializer = supportedSerializers.FirstOrDefault(x => x.IsSupportedContentType(contentType));
                if (serializer != null)
                    return serializer;
            }

            // Keys use the dictionary's default ordinal, case-sensitive string comparison.
            if (contentTypeSerializersMap.TryGetValue(contentType, out var serializers))
            {
                var serializer = serializers.FirstOrDefault();
                if (serializer != null)
                    return serializer;
            }

            // Null means no match, and ExchangeProtocol turns that into a failed result.
            return null;
        }

        private static void AddValue<TKey, TVal>(IDictionary<TKey, List<TVal>> dictionary, TKey key, TVal val)
        {
            if (dictionary.TryGetValue(key, out var values))
            {
                // Registering the same instance twice under one key keeps a single entry at its
                // first position.
                if (!values.Contains(val))
                    values.Add(val);
            }
            else
                dictionary[key] = new List<TVal> {val};
        }

        private readonly Dictionary<string, List<IGenericContentSerializer>> contentTypeSerializersMap;
        private readonly Dictionary<Type, List<ITypesContentSerializer>> payloadTypeSerializersMap;
    }
}
