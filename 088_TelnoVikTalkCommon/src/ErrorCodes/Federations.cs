using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Common.ErrorCodes;

public partial class ErrorCodes
{
    public static class Federations
    {
        /// <summary>
        /// Only AcceptOnlyAccess has the "Federations" prefix; the others are plain strings that
        /// could clash with other groups.
        /// </summary>
        public static readonly ErrorCode AcceptOnlyAccess = "FederationsAcceptOnlyAccess";
        public static readonly ErrorCode CreationError = "CreationError";
        public static readonly ErrorCode InvalidStatusError = "InvalidStatusError";
        public static readonly ErrorCode InvalidAddress = "InvalidAddress";
        public static readonly ErrorCode FederationError = "FederationError";
        public static readonly ErrorCode FederationHostNotExists = "FederationHostNotExists";
        public static readonly ErrorCode FederationDomainNotSupportFeature = "FederationDomainNotSupportFeature";
        public static readonly ErrorCode FederationApiForbidden = "FederationApiForbidden";
    }
}
