/*
 * Whiteboard error codes aliasing ErrorCode.Whiteboards. They cover owner and role rules, board
 * opening and limits, plus a nested Miro.Exporter group whose path mirrors
 * ErrorCode.Whiteboards.Miro.Exporter.
 */
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Common.ErrorCodes;

public partial class ErrorCodes
{
    public static class Whiteboards
    {
        public static readonly ErrorCode OwnerDuplicate = ErrorCode.Whiteboards.OwnerDuplicate;
        public static readonly ErrorCode OwnerRoleOverrideDisallow = ErrorCode.Whiteboards.OwnerRoleOverrideDisallow;
        public static readonly ErrorCode MultipleRoleAssign = ErrorCode.Whiteboards.MultipleRoleAssign;
        public static readonly ErrorCode UnsupportedRoles = ErrorCode.Whiteboards.UnsupportedRoles;
        public static readonly ErrorCode ChangeOwnerDisallow = ErrorCode.Whiteboards.ChangeOwnerDisallow;
        public static readonly ErrorCode AnyBoardAlreadyOpened = ErrorCode.Whiteboards.AnyBoardAlreadyOpened;
        public static readonly ErrorCode BoardOpenError = ErrorCode.Whiteboards.BoardOpenError;
        /// <summary>
        /// Same field name as ErrorCodes.Rooms.LimitExceeded, which is built from a literal
        /// instead. Qualify with the nested class to reach the intended one.
        /// </summary>
        public static readonly ErrorCode LimitExceeded = ErrorCode.Whiteboards.LimitExceeded;

        public static class Miro
        {
            public static class Exporter
            {
                public static readonly ErrorCode EnqueueError = ErrorCode.Whiteboards.Miro.Exporter.EnqueueError;
            }
        }
    }
}
