/*
 * Keeps two lookup tables over one set of tariffs. The first holds lists grouped by lower-cased
 * named identifier, with the newest start date first. The second holds one entry per lower-cased
 * Id. Update rebuilds both tables and replaces the old ones. The getters throw if Update has not
 * run yet or if nothing matches.
 */
using TelnoVik.Talk.Billing.Tariffs.Domain;
using TelnoVik.Talk.Billing.Tariffs.Exceptions;

namespace TelnoVik.Talk.Billing.Tariffs.Services;

internal class TariffsCache
{
    public Dictionary<string, List<Tariff>> TariffsByNamedId { get; private set; }
    public Dictionary<string, Tariff> TariffsById { get; private set; }

    public void Update(IEnumerable<Tariff> tariffs)
    {
        // Sorting once here leaves every per-name list in descending StartDate order, which
        // FindTariffByNamedId relies on.
        tariffs = tariffs.OrderByDescending(t => t.StartDate).ToList();

        var tariffsByNamedId = new Dictionary<string, List<Tariff>>();
        foreach (var tariff in tariffs)
        {
            var key = GetNamedIdKey(tariff.NamedId);
            if (tariffsByNamedId.ContainsKey(key))
                tariffsByNamedId[key].Add(tariff);
            else
                tariffsByNamedId[key] = [tariff];
        }

        TariffsByNamedId = tariffsByNamedId;

        var tariffsById = new Dictionary<string, Tariff>();
        foreach (var tariff in tariffs)
        {
            var key = GetIdKey(tariff.Id);
            // If two tariffs share an Id, the one later in the sorted order wins, which is the one
            // with the earlier StartDate.
            tariffsById[key] = tariff;
        }

        TariffsById = tariffsById;
    }

    public Tariff GetTariffByNamedId(string namedId, DateTime onDate)
    {
        var tariff = FindTariffByNamedId(namedId, onDate);
        if (tariff == null)
            throw new TariffNotFoundByNamedIdException(namedId);
        return tariff;
    }

    public Tariff GetTariffById(string id)
    {
        var tariff = FindTariffById(id);
        if (tariff == null)
            throw new TariffNotFoundByIdException(id);
        return tariff;
    }

    private Tariff FindTariffByNamedId(string namedId, DateTime onDate)
    {
        if (TariffsByNamedId == null)
            throw new TariffsNotInitializedException();
        var key = GetNamedIdKey(namedId);
        if (!TariffsByNamedId.TryGetValue(key, out var tariffs))
            return null;
        // Takes the newest version already started on onDate. Given versions starting 1 March and
        // 1 January, an onDate of 15 February skips March and returns January. An onDate before
        // January returns null.
        return tariffs.FirstOrDefault(t => t.StartDate <= onDate);
    }

    private Tariff FindTariffById(string id)
    {
        if (TariffsById == null)
            throw new TariffsNotInitializedException();
        var key = GetIdKey(id);
        if (!TariffsById.TryGetValue(key, out var tariff))
            return null;
        return tariff;
    }

    private static string GetNamedIdKey(string namedId) => namedId.ToLowerInvariant();

    private static string GetIdKey(string id) => id.ToLowerInvariant();
}
