/*
 * Starts a push for a user, optionally for an external client, with a partial-factor token.
 */
using System;

namespace Portal.Auth
{
    public class PostPushMessageRequest
    {
        public Guid UserId { get; set; }
        public Guid? ExternalClientId { get; set; }
        public string PartialFactorToken { get; set; }
    }
}
