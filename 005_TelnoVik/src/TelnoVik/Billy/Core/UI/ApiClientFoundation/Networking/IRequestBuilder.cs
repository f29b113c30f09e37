/*
 * Configures a request fluently: each setter except SetFileAsync returns the builder, so calls
 * chain directly. SetFileAsync returns a task that must be awaited before chaining further. Build
 * then yields the object that sends the request.
 */
using System.Threading.Tasks;

using Vostok.Clusterclient.Core.Strategies;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking
{
    public interface IRequestBuilder
    {
        IRequestBuilder AddQueryParameter<T>(string key, T value);
        IRequestBuilder AddQueryParameter<T>(string key, T[] values);
        IRequestBuilder AddHeader(string key, string value);
        IRequestBuilder SetTimeout(int timeoutInMills);
        IRequestBuilder SetBody(byte[] bytes, string contentTypeString);
        IRequestBuilder SetRequestStrategy(IRequestStrategy strategy);
        Task<IRequestBuilder> SetFileAsync(string fileName, byte[] fileBody, string fileContentType);
        NetworkRequestBuilderBase Build();
    }
}
