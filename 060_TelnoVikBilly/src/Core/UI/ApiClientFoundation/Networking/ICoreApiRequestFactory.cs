/*
 * Starts a request builder for one HTTP verb. Each method takes the path and the Accept value; the
 * builder is then configured and built into an ICoreApiRequest.
 */
namespace TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking
{
    /// <summary>
    /// Фабрика создания сетевых запросов CoreApi. 
    /// </summary>
    public interface ICoreApiRequestFactory
    {
        ICoreApiRequestBuilder CreateGet(string path, string accept);

        ICoreApiRequestBuilder CreatePost(string path, string accept);

        ICoreApiRequestBuilder CreatePut(string path, string accept);

        ICoreApiRequestBuilder CreateDelete(string path, string accept);
    }
}
