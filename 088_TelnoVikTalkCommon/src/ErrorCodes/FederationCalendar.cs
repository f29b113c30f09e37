/*
 * Single federated-calendar error code, created directly from a string literal.
 */
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Common.ErrorCodes;

public partial class ErrorCodes
{
    public static class FederationCalendar
    {
        public static readonly ErrorCode UnsupportedCalendar = "UnsupportedCalendar";
    }
}
