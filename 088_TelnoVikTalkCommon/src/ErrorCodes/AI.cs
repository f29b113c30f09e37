/*
 * Error codes for AI features, each built straight from a string literal through ErrorCode's
 * implicit conversion.
 */
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Common.ErrorCodes;

public partial class ErrorCodes
{
    public static class AI
    {
        public static readonly ErrorCode FeaturesDisabled = "AiFeaturesDisabled";
        public static readonly ErrorCode GenerateError = "AiGenerateError";
        public static readonly ErrorCode NsfwSuspicion = "AiNsfwSuspicion";
        public static readonly ErrorCode UnsupportedPrompt = "AiUnsupportedPrompt";
    }
}
