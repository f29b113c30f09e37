/*
 * Rate-limit attribute keyed on the request's session id; a null id disables limiting.
 */
namespace TelnoVik.Talk.WebSockets
{
    public class RateLimitBySessionAttribute : RateLimitAttribute
    {
        protected override string GetThrottlingKey(WsRequest request)
        {
            return request.SessionId;
        }
    }
}
