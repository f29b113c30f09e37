/*
 * Internal lookup that picks a serializer for a target type and a content type string.
 */
using System;

namespace Kontur.Metrika.ApiClient.Serialization
{
    internal interface IContentSerializerSelector
    {
        IContentSerializer FindSerializer(Type targetType, string contentType);
    }
}
