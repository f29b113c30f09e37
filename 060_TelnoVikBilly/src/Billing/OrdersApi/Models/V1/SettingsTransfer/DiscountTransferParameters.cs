/*
 * Positional record listing the product ids and discount ids chosen for a discount transfer.
 */
using JetBrains.Annotations;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V1.SettingsTransfer;

[PublicAPI]
public record DiscountTransferParameters(
    string[] ProductIds,
    Guid[] DiscountIds);
