/*
 * Declares a fluent request builder where each setter returns IRequestBuilder for chaining.
 * SetFileAsync must be awaited before chaining continues, and Build yields an IRequest. IRequest
 * sends in three ways: the payload bytes in an OperationResult, the whole HttpResponse in an
 * OperationResult, or the raw HttpResponse unwrapped.
 */
using NodaTime;
using Vostok.Clusterclient.Core.Strategies;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;

public interface IRequestBuilder
{
    IRequestBuilder AddQueryParameter<T>(string key, T value);
    IRequestBuilder AddQueryParameter<T>(string key, T[] values);
    IRequestBuilder AddHeader(string key, string value);
    IRequestBuilder SetTimeout(int timeoutInMills);
    IRequestBuilder SetBody(byte[] bytes, string contentTypeString);
    IRequestBuilder SetRequestStrategy(IRequestStrategy strategy);

    Task<IRequestBuilder> SetFileAsync(string fileName, byte[] fileBody, string fileContentType);
    IRequest Build();
}

public interface IRequest
{
    Task<OperationResult<byte[]>> SendAsync();
    Task<OperationResult<HttpResponse>> SendAndGetNetworkResponseAsync();
    Task<HttpResponse> SendAndGetRawNetworkResponseAsync();
}
