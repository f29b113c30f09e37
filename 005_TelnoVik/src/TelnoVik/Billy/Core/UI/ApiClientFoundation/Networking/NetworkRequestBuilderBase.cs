/*
 * Sends a built request and returns the body bytes or the network response wrapped in ApiResult,
 * or the raw response unwrapped.
 */
using System.Threading.Tasks;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking
{
    public interface NetworkRequestBuilderBase
    {
        Task<ApiResult<byte[]>> SendAsync();

        Task<ApiResult<NetworkResponse>> SendAndGetNetworkResponseAsync();

        Task<NetworkResponse> SendAndGetRawNetworkResponseAsync();
    }
}
