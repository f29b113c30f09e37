/*
 * Immutable view of a messenger subscription: the tariff name must be set at creation, the user
 * limit and period are optional, plus active and guest-access flags.
 */
#nullable enable
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;

namespace TelnoVik.Talk.Platform.Billing.Subscriptions.Domain
{
    public record MessengerSubscriptionModel
    {
        public string SubscriptionId { get; init; }
        public required string TariffName { get; init; }
        public NumberLimit? MaxUsers { get; init; }
        public bool IsActive { get; init; }
        public DateTime? BeginDate { get; init; }
        public DateTime? EndDate { get; init; }
        public bool GuestAccess { get; init; }
        /// <summary>
        /// Unlike MaxUsers this is never null; if unset it is NumberLimit.Zero.
        /// </summary>
        public NumberLimit GuestAccessLicenseCount { get; init; } = NumberLimit.Zero;
    }
}
