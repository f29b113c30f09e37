/*
 * Links an account identifier to the product it belongs to; the identifier must appear in the JSON
 * and ProductId may not be empty.
 */
using System;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Abonents
{
    public class Account
    {
        [Required]
        [JsonRequired]
        public Guid AccountId { get; set; }

        [Required(AllowEmptyStrings = false)]
        public string ProductId { get; set; }
    }
}
