/*
 * Loads all tariffs and keeps only those whose start date is not later than the current UTC time.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;

namespace TelnoVik.Talk.Platform.Billing.Tariffs.Services;

public class TariffsService(ITariffsRepository tariffsRepository) : ITariffsService
{
    public async Task<List<Tariff>> GetAllValidTariffs()
    {
        var tariffs = await tariffsRepository.GetAllTariffsAsync();
        return tariffs.Where(t => t.StartDate <= DateTime.UtcNow).ToList();
    }
}
