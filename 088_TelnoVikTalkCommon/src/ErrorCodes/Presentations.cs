/*
 * Presentation error codes: a per-room limit aliased from ErrorCode.Presentations and a
 * storage-size code built from a bare literal.
 */
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Common.ErrorCodes;

public partial class ErrorCodes
{
    public static class Presentations
    {
        public static readonly ErrorCode TooManyPresentationsInRoom = ErrorCode.Presentations.TooManyPresentationsInRoom;
        public static readonly ErrorCode StorageSizeExceeded = "StorageSizeExceeded";
    }
}
