/*
 * Describes one tariff version: a named identifier, the date it takes effect, its feature set and
 * a storage Id. Several versions can share a NamedId.
 */
using Backyard.Data;
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;

namespace TelnoVik.Talk.Billing.Tariffs.Domain;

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
    public string Id { get; internal set; }

    /// <summary>
    /// Compares case-insensitively with the invariant culture, matching the lower-cased keys
    /// TariffsCache builds.
    /// </summary>
    public bool HasNamedId(string namedId) => NamedId.Equals(namedId, StringComparison.InvariantCultureIgnoreCase);
}
