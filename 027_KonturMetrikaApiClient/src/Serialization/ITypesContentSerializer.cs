/*
 * Serializer bound to a fixed set of types that also decides, for each content type, whether it
 * applies.
 */
using System;

namespace Kontur.Metrika.ApiClient.Serialization
{
    /// <summary>
    /// Сериализатор конкретных типов.
    /// </summary>
    public interface ITypesContentSerializer: IContentSerializer
    {
        Type[] SupportedTypes { get; }

        bool IsSupportedContentType(string contentType);
    }
}
