/*
 * Fluent registration of type-specific and content-type-based serializers; each method returns the
 * builder, and a serializer can be inserted at the beginning or added.
 */
namespace Kontur.Metrika.ApiClient.Serialization
{
    public interface IExchangeProtocolBuilder
    {
        IExchangeProtocolBuilder InsertSerializerToBegin(ITypesContentSerializer contentSerializer);
        IExchangeProtocolBuilder InsertSerializerToBegin(IGenericContentSerializer contentSerializer);
        IExchangeProtocolBuilder AddSerializer(ITypesContentSerializer contentSerializer);
        IExchangeProtocolBuilder AddSerializer(IGenericContentSerializer contentSerializer);
    }
}
