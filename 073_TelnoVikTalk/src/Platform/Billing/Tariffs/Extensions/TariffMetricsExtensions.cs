/*
 * Turns a tariff into a metric label: the tariff's Id for paid tariffs, "welcome" or "trial" for
 * trial ones, and the lowercased BillingTariffType name otherwise.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;

namespace TelnoVik.Talk.Platform.Billing.Tariffs.Extensions
{
    public static class TariffMetricsExtensions
    {
        public static string GetTariffMetric(this Tariff tariff)
        {
            var tariffType = TariffName.GetTariffType(tariff?.NamedId);
            var metric = tariffType == BillingTariffType.Trial ? GetTrialType(tariff?.NamedId) : tariffType.ToString().ToLowerInvariant();

            // For Paid, the label is tariff.Id instead of the computed metric.
            return tariffType == BillingTariffType.Paid ? tariff.Id : metric;
        }

        private static string GetTrialType(string nameId)
        {
            // Ordinal match ignoring case, so "Welcome" counts; every other name gives "trial".
            if (nameId.Equals("welcome", System.StringComparison.OrdinalIgnoreCase))
            {
                return "welcome".ToLowerInvariant();
            }

            return "trial".ToLowerInvariant();
        }
    }
}
