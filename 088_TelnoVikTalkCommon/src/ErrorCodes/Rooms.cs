/*
 * Room error codes built from bare literals; LimitExceeded shares its field name with
 * ErrorCodes.Whiteboards.LimitExceeded.
 */
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Common.ErrorCodes;

public partial class ErrorCodes
{
    public static class Rooms
    {
        public static readonly ErrorCode WrongTry = "WrongTry";
        public static readonly ErrorCode LimitExceeded = "LimitExceeded";
    }
}
