/*
 * Defines four ways to identify a subject, by API key, session id, application id or user id; each
 * implements ISubjectIdentity and reports a fixed IdentityType matching its kind.
 */
using Newtonsoft.Json;
using System;

namespace Portal.DataModel.CerberusV2
{
    public class ApiKeyIdentity : ISubjectIdentity
    {
        public ApiKeyIdentity(string apiKey)
        {
            ApiKey = apiKey;
        }

        public IdentityType Type => IdentityType.ApiKey;

        public string ApiKey { get; }
    }

    public class AuthSidIdentity : ISubjectIdentity
    {
        public AuthSidIdentity(string sessionId)
        {
            SessionId = sessionId;
        }

        public string SessionId { get; }

        public IdentityType Type => IdentityType.AuthSid;
    }

    public class PortalApplicationIdentity : ISubjectIdentity
    {
        public PortalApplicationIdentity(Guid appId)
        {
            AppId = appId;
        }

        /// <summary>
        /// Unlike the values of the other identities, AppId has a public setter and can change
        /// after construction.
        /// </summary>
        public Guid AppId { get; set; }

        public IdentityType Type => IdentityType.ApplicationId;
    }

    public class PortalUserIdentity : ISubjectIdentity
    {
        public PortalUserIdentity(Guid userId)
        {
            UserId = userId;
        }

        public Guid UserId { get; }

        public IdentityType Type => IdentityType.PortalUserId;
    }
}
