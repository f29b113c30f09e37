/*
 * Pairs a bill identifier with the order it is built from; both must appear in the JSON, and
 * Deconstruct yields BillId first, then OrderId.
 */
using System;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Bills
{
    public class CreateBillByOrderForm
    {
        [Required]
        [JsonRequired]
        public Guid BillId { get; set; }

        [Required]
        [JsonRequired]
        public Guid OrderId { get; set; }

        public void Deconstruct(out Guid billId, out Guid orderId)
        {
            billId = BillId;
            orderId = OrderId;
        }
    }
}
