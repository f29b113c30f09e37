/*
 * ErrorResponse extended with CredentialGuardInfo for a failed TOTP sign-in.
 */
using Portal.Common;

namespace Portal.Auth
{
    public class AuthByTotpErrorResponse : ErrorResponse
    {
        public CredentialGuardInfo CredentialGuardInfo { get; set; }
    }
}
