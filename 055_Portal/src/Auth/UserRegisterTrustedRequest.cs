/*
 * Smaller registration request holding a login, an optional password, requisites, IP and user id.
 * All are get-only and copied by the constructor without checks. Unlike UserRegisterRequest, it
 * has no request-parameter attributes.
 */
using System;
using Portal.Common;
using Portal.Requisites;

namespace Portal.Auth
{
    public class UserRegisterTrustedRequest
    {
        public UserRegisterTrustedRequest(
            string login,
            string password = null,
            Requisites.Requisites requisites = null,
            string ipAddress = null,
            Guid? userId = null)
        {
            Login = login;
            Password = password;
            Requisites = requisites;
            IpAddress = ipAddress;
            UserId = userId;
        }

        public string Login { get; }
        public string Password { get; }
        public Requisites.Requisites Requisites { get; }
        public string IpAddress { get; }
        public Guid? UserId { get; }

        public string ToJson()
        {
            // Uses the shared JsonSerializer.Instance instead of building a new serializer on each
            // call.
            return JsonSerializer.Instance.Serialize(this);
        }
    }
}
