/*
 * A bill as the API returns it: number, amount, payment state and dates, payer, vendor and bank
 * requisite identifiers, type, tariff count, products and creator. It has no validation attributes
 * and only carries data.
 */
using System;
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.Orders.Old;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Bills
{
    public class Bill
    {
        public Guid Id { get; set; }
        public string BillNumber { get; set; }
        public DateTime CreateDate { get; set; }
        public decimal Amount { get; set; }
        public Platform Platform { get; set; }
        public PaymentState PaymentState { get; set; }
        public DateTime? PaidDate { get; set; }

        public Guid PayerId { get; set; }
        public long Timestamp { get; set; }
        public bool IsNonRepayable { get; set; }
        public DateTime Date { get; set; }
        public Guid BankRequisiteId { get; set; }
        public Guid VendorId { get; set; }
        public BillType Type { get; set; }
        public int TariffsCount { get; set; }
        public BillProduct[] Products { get; set; }
        public Creator Creator { get; set; }
    }
}
