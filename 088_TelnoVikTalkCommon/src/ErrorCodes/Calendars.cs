/*
 * Calendar error codes under ErrorCodes.Calendars, each field aliasing the same-named member of
 * ErrorCode.Calendars, so both paths yield the same value.
 */
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Common.ErrorCodes;

public partial class ErrorCodes
{
    public static class Calendars
    {
        /// <summary>
        /// These are static readonly fields, not constants. Each is read when the nested class is
        /// first initialized, so none can appear in a switch case label or an attribute argument.
        /// </summary>
        public static readonly ErrorCode Readonly = ErrorCode.Calendars.Readonly;
        public static readonly ErrorCode ServiceNotFound = ErrorCode.Calendars.ServiceNotFound;
        public static readonly ErrorCode EventNotFound = ErrorCode.Calendars.EventNotFound;
        public static readonly ErrorCode AttendeeNotFound = ErrorCode.Calendars.AttendeeNotFound;
        public static readonly ErrorCode ModifyEventError = ErrorCode.Calendars.ModifyEventError;
        public static readonly ErrorCode ImpersonateError = ErrorCode.Calendars.ImpersonateError;
        public static readonly ErrorCode PreconditionError = ErrorCode.Calendars.PreconditionError;
        public static readonly ErrorCode CommunicationError = ErrorCode.Calendars.CommunicationError;
        public static readonly ErrorCode AccessForbidden = ErrorCode.Calendars.AccessForbidden;
        public static readonly ErrorCode LoadExternalCalendarError = ErrorCode.Calendars.LoadExternalCalendarError;
        public static readonly ErrorCode CommonError = ErrorCode.Calendars.CommonError;
    }
}
