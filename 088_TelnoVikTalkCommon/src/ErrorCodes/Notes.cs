/*
 * Note-link and ownership error codes. InvalidLinkTargetKey is the only literal here and carries a
 * Notes prefix in its text; the rest alias ErrorCode.Notes.
 */
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Common.ErrorCodes;

public partial class ErrorCodes
{
    public static class Notes
    {
        public static readonly ErrorCode InvalidLinkTargetType = ErrorCode.Notes.InvalidLinkTargetType;
        public static readonly ErrorCode LinkNotExists = ErrorCode.Notes.LinkNotExists;
        public static readonly ErrorCode InvalidLinkTargetKey = "NotesInvalidLinkTargetKey";
        public static readonly ErrorCode IsNotOwner = ErrorCode.Notes.IsNotOwner;
    }
}
