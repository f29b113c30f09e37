/*
 * Starts a request builder for each HTTP verb from a path and an accept string. Callers then
 * configure the builder and call Build.
 */
namespace TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;

internal interface IRequestBuilderFactory
{
    IRequestBuilder CreateGet(string path, string accept);
    IRequestBuilder CreatePost(string path, string accept);
    IRequestBuilder CreatePut(string path, string accept);
    IRequestBuilder CreateDelete(string path, string accept);
}
