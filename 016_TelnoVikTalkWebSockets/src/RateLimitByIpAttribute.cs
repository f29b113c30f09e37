/*
 * Rate-limit attribute keyed on the caller's IP address from the request context.
 */
namespace TelnoVik.Talk.WebSockets
{
    public class RateLimitByIpAttribute : RateLimitAttribute
    {
        protected override string GetThrottlingKey(WsRequest request)
        {
            return request.Context.IpAddress;
        }
    }
}
