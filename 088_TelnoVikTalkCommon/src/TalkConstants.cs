/*
 * Shared identifiers for products and roles, plus input and API-version limits.
 */
namespace TelnoVik.Talk.Common
{
    public static class TalkConstants
    {
        public const string TalkProductId = "talk";
        public const string MessengerProductId = "messenger";
        public const string StreamProductId = "stream";

        public const string DefaultRoleId = "default";
        public const string AdminRoleId = "admin";

        public const int PhoneNumberInputMaxLength = 15;
        public const int CurrentWsApiVersion = 1;

        /// <summary>
        /// A mutable static array that lists only the talk and messenger products; stream is not
        /// included.
        /// </summary>
        public static string[] AllProductIds = {TalkProductId, MessengerProductId};
    }
}
