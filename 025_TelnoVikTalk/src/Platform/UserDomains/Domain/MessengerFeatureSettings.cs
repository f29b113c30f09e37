/*
 * Holds messenger state by merging two sides. A MessengerFeatureLimit supplies Available,
 * MaxUsersCount, GuestAccess and GuestAccessLicenseCount, and MessengerFeatureOptions supplies
 * Enabled, SelectedProd, TariffName and HideTabForNonAdmins. Create(limit, options) joins them and
 * CreateLimit and CreateOptions split a settings object back along the same line. SystemModify
 * copies every one of these values from another messenger settings object.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    [FeatureIdentity(FeatureType.Messenger, productType: ProductType.Vcs)]
    public class MessengerFeatureSettings : FeatureSettings, IFeatureSettings<MessengerFeatureSettings, MessengerFeatureLimit, MessengerFeatureOptions>
    {
        public string? SelectedProd { get; set; }
        public string? TariffName { get; set; }
        public bool HideTabForNonAdmins { get; set; }
        public NumberLimit? MaxUsersCount { get; set; }
        public bool GuestAccess { get; set; }
        /// <summary>
        /// This is not a constructor parameter. It starts as NumberLimit.Zero and changes only
        /// through the initializer in Create(limit, options), SystemModify or the public setter.
        /// </summary>
        public NumberLimit GuestAccessLicenseCount { get; set; } = NumberLimit.Zero;

        /// <summary>
        /// Public, so callers can build settings directly. GuestAccessLicenseCount is not taken
        /// here and keeps NumberLimit.Zero unless set afterwards.
        /// </summary>
        public MessengerFeatureSettings(bool available, bool enabled, string? selectedProd, string? tariffName, bool hideTabForNonAdmins, NumberLimit? maxUsersCount, bool guestAccess) : base(available, enabled)
        {
            SelectedProd = selectedProd;
            HideTabForNonAdmins = hideTabForNonAdmins;
            TariffName = tariffName;
            MaxUsersCount = maxUsersCount;
            GuestAccess = guestAccess;
        }

        /// <summary>
        /// Unavailable but enabled, with no product or tariff, MaxUsersCount null and no guest
        /// access, so IsActive is false.
        /// </summary>
        public static MessengerFeatureSettings CreateDefault()
        {
            return new MessengerFeatureSettings(
                available: false,
                enabled: true,
                selectedProd: null,
                tariffName: null,
                hideTabForNonAdmins: false,
                maxUsersCount: null,
                guestAccess: false);
        }

        public static MessengerFeatureSettings Create(MessengerFeatureLimit limit, MessengerFeatureOptions options)
        {
            return new MessengerFeatureSettings(
                limit.Available,
                options.Enabled,
                options.SelectedProd,
                options.TariffName,
                options.HideTabForNonAdmins,
                limit.MaxUsersCount,
                limit.GuestAccess)
            {
                GuestAccessLicenseCount = limit.GuestAccessLicenseCount
            };
        }

        public MessengerFeatureOptions CreateOptions()
        {
            return new MessengerFeatureOptions(Enabled, SelectedProd, TariffName, HideTabForNonAdmins);
        }

        public MessengerFeatureLimit CreateLimit()
        {
            return new MessengerFeatureLimit(Available, MaxUsersCount, GuestAccess, GuestAccessLicenseCount);
        }

        /// <summary>
        /// The cast throws InvalidCastException when settings is another feature type, before any
        /// value changes.
        /// </summary>
        public override void SystemModify(FeatureSettings settings)
        {
            var other = (MessengerFeatureSettings)settings;
            SelectedProd = other.SelectedProd;
            TariffName = other.TariffName;
            HideTabForNonAdmins = other.HideTabForNonAdmins;
            MaxUsersCount = other.MaxUsersCount;
            GuestAccess = other.GuestAccess;
            GuestAccessLicenseCount = other.GuestAccessLicenseCount;
            base.SystemModify(settings);
        }
    }
}
