using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Common.ErrorCodes;

public partial class ErrorCodes
{
    public static class Whiteboards
    {
        /// <summary>
        /// Whiteboard codes carry a "Whiteboards" prefix so their text stays unique.
        /// </summary>
        public static readonly ErrorCode OwnerDuplicate = "WhiteboardsOwnerDuplicate";
        public static readonly ErrorCode OwnerRoleOverrideDisallow = "WhiteboardsOwnerRoleOverrideDisallow";
        public static readonly ErrorCode MultipleRoleAssign = "WhiteboardsMultipleRoleAssign";
        public static readonly ErrorCode UnsupportedRoles = "WhiteboardsUnsupportedRoles";
        public static readonly ErrorCode ChangeOwnerDisallow = "WhiteboardsChangeOwnerDisallow";
        public static readonly ErrorCode AnyBoardAlreadyOpened = "WhiteboardsAnyBoardAlreadyOpened";
        public static readonly ErrorCode BoardOpenError = "WhiteboardsBoardOpenError";
        public static readonly ErrorCode LimitExceeded = "WhiteboardsLimitExceeded";

        /// <summary>
        /// Nested classes give the path ErrorCodes.Whiteboards.Miro.Exporter, and the string
        /// repeats that path.
        /// </summary>
        public static class Miro
        {
            public static class Exporter
            {
                public static readonly ErrorCode EnqueueError = "WhiteboardsMiroExporterEnqueueError";
            }
        }
    }
}
