/*
 * Declares an asynchronous contract that maps a WsRequest to a WsUserInfo.
 */
using System.Threading.Tasks;

namespace TelnoVik.Talk.WebSockets
{
    public interface IWsAuthenticator
    {
        Task<WsUserInfo> Authenticate(WsRequest request);
    }
}
