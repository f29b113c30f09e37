/*
 * Domain-management error codes aliasing ErrorCode.Domains: two duplicate conflicts (address and
 * friendly name), plus a missing domain and a deleted one.
 */
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Common.ErrorCodes;

public partial class ErrorCodes
{
    public static class Domains
    {
        public static readonly ErrorCode DuplicateDomainAddress = ErrorCode.Domains.DuplicateDomainAddress;
        public static readonly ErrorCode DuplicateFriendlyName = ErrorCode.Domains.DuplicateFriendlyName;
        public static readonly ErrorCode DomainNotFound = ErrorCode.Domains.DomainNotFound;
        public static readonly ErrorCode DomainDeleted = ErrorCode.Domains.DomainDeleted;
    }
}
