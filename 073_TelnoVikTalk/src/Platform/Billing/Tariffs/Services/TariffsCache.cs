/*
 * Holds tariffs indexed by named id and by id, both keyed in lower case so lookups ignore case.
 * Update rebuilds both dictionaries from a new list; lookups throw TariffsNotInitializedException
 * before the first Update and a not-found exception when nothing matches.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.Exceptions;

namespace TelnoVik.Talk.Platform.Billing.Tariffs.Services;

internal class TariffsCache
{
    public Dictionary<string, List<Tariff>>? TariffsByNamedId { get; private set; }

    public Dictionary<string, Tariff>? TariffsById { get; private set; }

    public void Update(IEnumerable<Tariff> tariffs)
    {
        // Sorting newest start first leaves each named-id list in descending order, which
        // FindTariffByNamedId relies on; ToList also keeps the two loops from enumerating the
        // input twice.
        tariffs = tariffs.OrderByDescending(t => t.StartDate).ToList();
        var tariffsByNamedId = new Dictionary<string, List<Tariff>>();
        foreach (var tariff in tariffs)
        {
            var namedIdKey = GetNamedIdKey(tariff.NamedId);
            if (tariffsByNamedId.ContainsKey(namedIdKey))
                tariffsByNamedId[namedIdKey].Add(tariff);
            else
                tariffsByNamedId[namedIdKey] = [tariff];
        }

        TariffsByNamedId = tariffsByNamedId;

        var tariffsById = new Dictionary<string, Tariff>();
        foreach (var tariff in tariffs)
        {
            var idKey = GetIdKey(tariff.Id);
            // A duplicate id overwrites the earlier entry, so the tariff with the earliest start
            // date wins, as it comes last in the sorted order.
            tariffsById[idKey] = tariff;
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

    private Tariff? FindTariffByNamedId(string namedId, DateTime onDate)
    {
        if (TariffsByNamedId == null)
            throw new TariffsNotInitializedException();
        var namedIdKey = GetNamedIdKey(namedId);
        if (!TariffsByNamedId.TryGetValue(namedIdKey, out var sortedByStartDateTariffs))
            return null;

        // Takes the newest tariff already started by onDate: with starts on days 1, 10 and 20 and
        // onDate on day 15, the day 10 tariff; before day 1, null.
        return sortedByStartDateTariffs.FirstOrDefault(t => t.StartDate <= onDate);
    }

    private Tariff? FindTariffById(string id)
    {
        if (TariffsById == null)
            throw new TariffsNotInitializedException();
        var idKey = GetIdKey(id);
        if (!TariffsById.TryGetValue(idKey, out var tariff))
            return null;
        return tariff;
    }

    /// <summary>
    /// A null key throws here, since ToLowerInvariant is called on it.
    /// </summary>
    private static string GetNamedIdKey(string namedId) => namedId.ToLowerInvariant();

    private static string GetIdKey(string id) => id.ToLowerInvariant();
}
