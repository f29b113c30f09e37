/*
 * Serializer chosen by content type alone; it lists the media types it handles.
 */
namespace Kontur.Metrika.ApiClient.Serialization
{
    public interface IGenericContentSerializer: IContentSerializer
    {
        string[] SupportedContentTypes { get; }
    }
}
