/*
 * Abstract attribute that builds a throttling definition from a subclass-supplied key, optionally
 * split per request action.
 */
using System;

using TelnoVik.Talk.Throttling;

namespace TelnoVik.Talk.WebSockets
{
    public abstract class RateLimitAttribute : Attribute
    {
        public ThrottlingDefinition GetThrottlingDefinition(WsRequest request)
        {
            var key = GetThrottlingKey(request);
            // A null key means the request is not rate limited.
            if (key == null)
                return null;
            if (IsCountByAction)
                key += "_" + request.Action;
            return ThrottlingBuilder.Create(key).AddRateLimit(AllowedRequestsAmount, TimeSpan.FromSeconds(TimeIntervalInSeconds));
        }

        protected abstract string GetThrottlingKey(WsRequest request);

        public int AllowedRequestsAmount { get; set; }
        public int TimeIntervalInSeconds { get; set; } = 1;
        public bool IsCountByAction { get; set; }
    }
}
