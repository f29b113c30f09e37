/*
 * Tariff record that pairs a named identifier and start date with its feature set and per-feature
 * limits. Its Id can only be set from inside this assembly.
 */
using System;

using Backyard.Data;

namespace TelnoVik.Talk.Platform.Billing.Tariffs.Domain
{
    public class Tariff : IHasPrimaryKey<string>
    {
        public Tariff()
        {
        }

        public Tariff(string namedId, DateTime startDate, TariffFeatures features)
        {
            NamedId = namedId;
            StartDate = startDate;
            Features = features;
        }

        public string NamedId { get; private set; }

        public DateTime StartDate { get; private set; }

        public TariffFeatures Features { get; private set; }

        public DomainFeatureLimits FeatureLimits { get; set; }

        public string Id { get; internal set; }

        public bool HasNamedId(string namedId)
        {
            // Invariant-culture, case-insensitive match, so "Pro" equals "PRO". Requires NamedId
            // to be set.
            return NamedId.Equals(namedId, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
