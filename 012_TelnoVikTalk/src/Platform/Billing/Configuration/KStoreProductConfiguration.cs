/*
 * Ties one TalkProduct to its KStore product id and the scenario ids for sale, prolongation, added
 * functionality and upgrade; unset strings default to empty.
 */
using TelnoVik.Talk.Platform.Billing.Common.Domain;

namespace TelnoVik.Talk.Platform.Billing.Configuration;

public class KStoreProductConfiguration
{
    public TalkProduct TalkProduct { get; init; }
    public string SaleScenarioId { get; init; } = string.Empty;
    public string ProlongScenarioId { get; init; } = string.Empty;
    public string AddFunctionalityScenarioId { get; init; } = string.Empty;
    public string UpgradeScenarioId { get; init; } = string.Empty;
    public string ProductId { get; init; } = string.Empty;
}
