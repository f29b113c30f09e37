/*
 * Starts a request for each HTTP verb: every method takes a path and an Accept value and returns a
 * builder to configure and send.
 */
namespace TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking
{
    public interface INetworkCommandFactory
    {
        IRequestBuilder CreateGet(string path, string accept);
        IRequestBuilder CreatePost(string path, string accept);
        IRequestBuilder CreatePut(string path, string accept);
        IRequestBuilder CreatePatch(string path, string accept);
        IRequestBuilder CreateDelete(string path, string accept);
    }
}
