/*
 * Declares the one asynchronous call that sends an ApiRequest and returns an IApiResponse.
 */
using System.Threading.Tasks;
using Kontur.Metrika.ApiClient.Results;

namespace Kontur.Metrika.ApiClient
{
    public interface IApiClient
    {
        Task<IApiResponse> SendRequestAsync(ApiRequest request);
    }
}
