using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Common.ErrorCodes;

public partial class ErrorCodes
{
    public static class Federations
    {
        /// <summary>
        /// Only AcceptOnlyAccess has the "Federations" prefix; the others are plain strings that
        /// could clash with other groups. The codes are the ones ErrorCode.Federations registers,
        /// since registering the same text twice throws.
        /// </summary>
        public static readonly ErrorCode AcceptOnlyAccess = ErrorCode.Federations.AcceptOnlyAccess;
        public static readonly ErrorCode CreationError = ErrorCode.Federations.CreationError;
        public static readonly ErrorCode InvalidStatusError = ErrorCode.Federations.InvalidStatusError;
        public static readonly ErrorCode InvalidAddress = ErrorCode.Federations.InvalidAddress;
        public static readonly ErrorCode FederationError = ErrorCode.Federations.FederationError;
        public static readonly ErrorCode FederationHostNotExists = ErrorCode.Federations.FederationHostNotExists;
        public static readonly ErrorCode FederationDomainNotSupportFeature = ErrorCode.Federations.FederationDomainNotSupportFeature;
        public static readonly ErrorCode FederationApiForbidden = ErrorCode.Federations.FederationApiForbidden;
    }
}
