/*
 * Tariff calculation: its price settings and the resulting price.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.ProductCatalog.Precalculate;

[Serializable]
public class PrecalculatedTariffPriceResponse
{
    public required PrecalculatedPriceSettingResponse[] Settings { get; set; }

    public required PrecalculatedPriceResponse Price { get; set; }
}
