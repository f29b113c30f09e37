/*
 * Error codes for support staff's handling of manual Messenger subscriptions. Each ErrorCode is
 * made from a string that starts with MessengerSupportAdmin followed by the field's name.
 */
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Common.ErrorCodes;

public partial class ErrorCodes
{
    /// <summary>
    /// Errors of the support staff's management of manual Messenger subscriptions.
    /// </summary>
    public static class MessengerSupportAdmin
    {
        /// <summary>
        /// Each value is assigned straight from a string literal.
        /// </summary>
        public static readonly ErrorCode SubscriptionDuplicateIds = "MessengerSupportAdminSubscriptionDuplicateIds";
        public static readonly ErrorCode SubscriptionDuplicateTariffNames = "MessengerSupportAdminSubscriptionDuplicateTariffNames";
        public static readonly ErrorCode SubscriptionNotFound = "MessengerSupportAdminSubscriptionNotFound";
        public static readonly ErrorCode SubscriptionNotManual = "MessengerSupportAdminSubscriptionNotManual";
        public static readonly ErrorCode SubscriptionTariffNotManuallyManageable = "MessengerSupportAdminSubscriptionTariffNotManuallyManageable";
    }
}
