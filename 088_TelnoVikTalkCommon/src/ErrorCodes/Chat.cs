/*
 * Chat error code, aliasing ErrorCode.Chat.ArchiveDisabled under the ErrorCodes grouping.
 */
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Common.ErrorCodes;

public partial class ErrorCodes
{
    public static class Chat
    {
        public static readonly ErrorCode ArchiveDisabled = ErrorCode.Chat.ArchiveDisabled;
    }
}
