/*
 * String error codes grouped by the call that returns them. Each value is identical to its
 * constant name, so callers compare codes as plain strings.
 */
namespace TelnoVik.Talk.Client.Constant
{
    public static class TalkClientConstant
    {
        public static class ErrorCodes
        {
            public static class EnsureSipNumberExist
            {
                public const string EmptySipNumber    = "EmptySipNumber";
                public const string NotFount          = "NotFount";
                public const string FeatureDisabled   = "FeatureDisabled";
                public const string InvalidPincode    = "InvalidPincode";
                public const string InvalidSipNumber  = "InvalidSipNumber";
            }
        }
    }
}
