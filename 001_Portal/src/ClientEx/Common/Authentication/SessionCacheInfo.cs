/*
 * Pairs a session response with the moment its cached copy expires.
 */
using System;
using Portal.Auth;

namespace Portal.ClientEx.Common.Authentication
{
    internal class SessionCacheInfo
    {
        public SessionResponse SessionResponse { get; set; }

        public DateTime ExpireDateTime { get; set; }
    }
}
