/*
 * Push message state: its id, its PushAuthStatus, and a TOTP code string.
 */
using System;

namespace Portal.Auth
{
    public class GetPushMessageResponse
    {
        public Guid PushId { get; set; }
        public PushAuthStatus Status { get; set; }
        public string TotpCode { get; set; }
    }
}
