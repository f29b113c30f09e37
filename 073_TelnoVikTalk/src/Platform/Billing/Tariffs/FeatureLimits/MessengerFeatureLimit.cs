/*
 * Messenger limit holding a flag, an optional user cap, a guest-access flag and a guest licence
 * count. CreateDefault disables both flags, leaves the user cap null and sets zero licences. The
 * property initializer also gives GuestAccessLicenseCount NumberLimit.Zero when the parameterless
 * constructor is used.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;

namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class MessengerFeatureLimit : FeatureLimit, IFeatureLimit<MessengerFeatureLimit>
{
    public MessengerFeatureLimit()
    {
    }

    public MessengerFeatureLimit(bool available, NumberLimit? maxUsersCount, bool guestAccess, NumberLimit guestAccessLicenseCount)
        : base(available)
    {
        MaxUsersCount = maxUsersCount;
        GuestAccess = guestAccess;
        GuestAccessLicenseCount = guestAccessLicenseCount;
    }

    public NumberLimit? MaxUsersCount { get; set; }

    public bool GuestAccess { get; set; }

    /// <summary>
    /// Количество гостевых лицензий
    /// </summary>
    public NumberLimit GuestAccessLicenseCount { get; set; } = NumberLimit.Zero;

    public static MessengerFeatureLimit CreateDefault()
    {
        return new MessengerFeatureLimit(false, null, false, NumberLimit.Zero);
    }
}
