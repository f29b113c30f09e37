/*
 * Turns a tariff into a metric label, which is normally its type name in lower case. For a paid
 * tariff, when sensitive information may be shown, the label is its storage Id instead.
 */
using TelnoVik.Talk.Billing.Tariffs.Domain;

namespace TelnoVik.Talk.Billing.Tariffs.Extensions;

public static class TariffMetricsExtensions
{
    public static string GetTariffMetric(this Tariff tariff, bool showSensitiveInfo)
    {
        var type = TariffName.GetTariffType(tariff?.NamedId);
        var namedId = type.ToString().ToLowerInvariant();
        return type switch
        {
            BillingTariffType.Paid => showSensitiveInfo ? tariff!.Id : namedId,
            _                      => namedId,
        };
    }
}
