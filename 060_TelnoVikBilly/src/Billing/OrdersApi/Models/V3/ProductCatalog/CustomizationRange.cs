/*
 * Range with a minimum and a maximum limit, each holding its own inclusivity flag, plus the value
 * type of those limits; all three properties are required.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.ProductCatalog;

[Serializable]
public class CustomizationRange
{
    public required RangeValueLimit Min { get; set; }
    public required RangeValueLimit Max { get; set; }
    public required RangeValueType ValueType { get; set; }
}
