/*
 * Links a service user id with a phone and an optional user Guid. ServiceName is an internal
 * field.
 */
using System;

namespace Portal.Auth
{
    public class RegisterExternalServiceIdRequest
    {
        public string ServiceUserId { get; set;}
        public string Phone { get; set; }
        public Guid? UserId { get; set; }
        internal string ServiceName;
    }
}
