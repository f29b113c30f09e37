/*
 * Helpers that test tariffs against TariffName.IsPaid, with a missing tariff counting as a match.
 */
using System.Collections.Generic;
using System.Linq;

using TelnoVik.Talk.Platform.Billing.Common.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;

namespace TelnoVik.Talk.Platform.Billing.Tariffs.Extensions
{
    public static class TariffExtensions
    {
        public static bool ContainsProductWithPaidOrDemoTariff(this Dictionary<TalkProduct, Tariff> tariffs)
        {
            // An empty dictionary yields false; one null value is enough for true.
            return tariffs.Any(tariff => IsPaidOrDemoTariff(tariff.Value));
        }

        public static bool IsPaidOrDemoTariff(this Tariff tariff)
        {
            // A null tariff short-circuits to true before NamedId is read.
            return tariff == null || TariffName.IsPaid(tariff.NamedId);
        }
    }
}
