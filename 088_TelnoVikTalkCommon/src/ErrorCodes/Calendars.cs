using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Common.ErrorCodes;

public partial class ErrorCodes
{
    public static class Calendars
    {
        public static readonly ErrorCode Readonly = "Readonly";
        public static readonly ErrorCode ServiceNotFound = "ServiceNotFound";
        public static readonly ErrorCode EventNotFound = "EventNotFound";
        public static readonly ErrorCode AttendeeNotFound = "AttendeeNotFound";
        public static readonly ErrorCode ModifyEventError = "ModifyEventError";
        public static readonly ErrorCode ImpersonateError = "ImpersonateError";
        /// <summary>
        /// The property name and the string differ: the value sent is "ServicePreconditionError",
        /// so renaming the property does not change what clients see.
        /// </summary>
        public static readonly ErrorCode PreconditionError = "ServicePreconditionError";
        public static readonly ErrorCode CommunicationError = "CommunicationError";
        public static readonly ErrorCode AccessForbidden = "AccessForbidden";
        public static readonly ErrorCode LoadExternalCalendarError = "LoadExternalCalendarError";
        /// <summary>
        /// Calendar codes are unprefixed, so "CommonError" and "EventNotFound" must not be reused
        /// with another meaning in another group.
        /// </summary>
        public static readonly ErrorCode CommonError = "CommonError";
    }
}
