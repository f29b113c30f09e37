/*
 * Holds debug switches, and Update copies the serialized-content logging flag from another
 * instance.
 */
namespace Kontur.Metrika.ApiClient
{
    public class ApiClientDebuggingOptions
    {
        public bool LogSerializedContent { get; set; }

        public void Update(ApiClientDebuggingOptions other)
            => LogSerializedContent = other.LogSerializedContent;
    }
}
