/*
 * Reply carrying the Guid of the registered user.
 */
using System;

namespace Portal.Auth
{
    public class RegisterByCertResponse
    {
        public Guid UserId { get; set; }
    }
}
