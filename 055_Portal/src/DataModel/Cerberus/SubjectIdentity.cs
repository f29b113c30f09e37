/*
 * Three ways to identify a subject: by API key, by auth session id or by user id. Each reports a
 * fixed IdentityType and has a parameterless constructor plus one that takes its value.
 */
using System;

namespace Portal.DataModel.Cerberus
{
    public class ApiKeyIdentity : ISubjectIdentity
    {
        public ApiKeyIdentity()
        {
        }

        /// <summary>
        /// Obsolete overload that turns the Guid into its default string form and passes it to the
        /// string constructor.
        /// </summary>
        [Obsolete("Use ApiKeyIdentity(string apiKey) instead")]
        public ApiKeyIdentity(Guid apiKey) : this(apiKey.ToString())
        {
        }

        public ApiKeyIdentity(string apiKey)
        {
            ApiKey = apiKey;
        }

        public IdentityType Type => IdentityType.ApiKey;

        public string ApiKey { get; set; }
    }

    public class AuthSidIdentity : ISubjectIdentity
    {
        public AuthSidIdentity()
        {
        }

        public AuthSidIdentity(string sessionId)
        {
            SessionId = sessionId;
        }

        public string SessionId { get; set; }

        public IdentityType Type => IdentityType.AuthSid;
    }

    public class PortalUserIdentity : ISubjectIdentity
    {
        public PortalUserIdentity()
        {
        }

        public PortalUserIdentity(Guid userId)
        {
            UserId = userId;
        }

        public Guid UserId { get; set; }

        public IdentityType Type => IdentityType.PortalUserId;
    }
}
