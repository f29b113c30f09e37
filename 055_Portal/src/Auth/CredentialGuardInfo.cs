/*
 * Holds one timestamp, BanEndedAt, stating when a ban ends.
 */
using System;

namespace Portal.Auth
{
    public class CredentialGuardInfo
    {
        public DateTime BanEndedAt { get; set; }
    }
}
