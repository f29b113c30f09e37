/*
 * Loads all stored tariffs and keeps only those whose start date is at or before the current UTC
 * time.
 */
using TelnoVik.Talk.Billing.Tariffs.Domain;

namespace TelnoVik.Talk.Billing.Tariffs.Services;

public class TariffsService(ITariffsRepository tariffsRepository) : ITariffsService
{
    public async Task<List<Tariff>> GetAllValidTariffs()
    {
        var allTariffs = await tariffsRepository.GetAllTariffsAsync();
        return allTariffs.Where(t => t.StartDate <= DateTime.UtcNow).ToList();
    }
}
