/*
 * Minimum and maximum count pair.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.ProductCatalog;

[Serializable]
public class Bound
{
    public int MinCount { get; set; }
    public int MaxCount { get; set; }
}
