/*
 * Holds two optional timeouts, expiration and alive, set once through the constructor and null
 * when not given.
 */
using System;

namespace Portal.ApiKeys
{
    public class ApiKeyCacheSettings
    {
        public ApiKeyCacheSettings(TimeSpan? expirationTimeout = null, TimeSpan? aliveTimeout = null)
        {
            ExpirationTimeout = expirationTimeout;
            AliveTimeout = aliveTimeout;
        }

        public TimeSpan? ExpirationTimeout { get; }
        public TimeSpan? AliveTimeout { get; }
    }
}
