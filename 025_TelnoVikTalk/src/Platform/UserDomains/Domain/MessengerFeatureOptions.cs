/*
 * Holds messenger options: Enabled plus the selected product, tariff name and HideTabForNonAdmins,
 * each seeded from the constructor parameter of the same name. CreateDefault gives Enabled true,
 * both strings null and HideTabForNonAdmins false.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class MessengerFeatureOptions(bool enabled, string? selectedProd, string? tariffName, bool hideTabForNonAdmins)
    : FeatureOptions(enabled), IFeatureOptions<MessengerFeatureOptions>
{
    public string? SelectedProd { get; set; } = selectedProd;
    public string? TariffName { get; set; } = tariffName;
    public bool HideTabForNonAdmins { get; set; } = hideTabForNonAdmins;

    public static MessengerFeatureOptions CreateDefault()
    {
        return new MessengerFeatureOptions(
            enabled: true,
            selectedProd: null,
            tariffName: null,
            hideTabForNonAdmins: false
        );
    }
}
