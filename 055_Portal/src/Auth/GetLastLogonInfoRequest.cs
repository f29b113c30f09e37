/*
 * Lists the user Guids to look up, marked with BodyField for the request body.
 */
using System;
using System.Collections.Generic;
using Portal.Client.Base.Attributes;

namespace Portal.Auth
{
    public class GetLastLogonInfoRequest
    {
        [BodyField]
        public IEnumerable<Guid> UserIds { get; set; }
    }
}
