/*
 * Billing category a tariff name resolves to; numbering starts at 1.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.Domain;

public enum BillingTariffType
{
    Demo = 1,
    Trial = 2,
    Paid = 3,
    Free = 4,
    NoTariff = 5,
}
