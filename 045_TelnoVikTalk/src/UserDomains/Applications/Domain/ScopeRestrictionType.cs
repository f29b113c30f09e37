/*
 * Bit flags for scope restriction; IsScopeAllowed compares them with HasFlag.
 */
using System;

namespace TelnoVik.Talk.Platform.UserDomains.Applications.Domain
{
    [Flags]
    public enum ScopeRestrictionType
    {
        Read = 0b0001,
        ReadWrite = 0b0010,
        FullyOnly = 0b0100,
        Contains = 0b1000
    }
}
