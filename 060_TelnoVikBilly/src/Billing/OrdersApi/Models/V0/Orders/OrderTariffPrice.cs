/*
 * Price of an order tariff: the final amount, the original amount, the applied discounts, and the
 * vendor and price zone it is tied to.
 */
using System;
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.Tariffs.Discounts;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Orders
{
    public class OrderTariffPrice
    {
        public decimal Amount { get; set; }
        public decimal OriginalAmount { get; set; }
        public Discount Discounts { get; set; }
        public Guid VendorId { get; set; }
        public Bills.PriceZone PriceZone { get; set; }
    }
}
