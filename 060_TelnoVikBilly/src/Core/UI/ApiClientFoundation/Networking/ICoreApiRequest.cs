/*
 * Sends a built request and returns one of three results: a typed response with a byte body, a
 * typed response wrapping the network response, or the raw network response.
 */
using System.Threading.Tasks;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking
{
    /// <summary>
    /// API сетевого запроса.
    /// </summary>
    public interface ICoreApiRequest
    {
        Task<CoreApiResponse<byte[]>> SendAsync();
        Task<CoreApiResponse<NetworkResponse>> SendAndGetNetworkResponseAsync();
        Task<NetworkResponse> SendAndGetRawNetworkResponseAsync();
    }
}
