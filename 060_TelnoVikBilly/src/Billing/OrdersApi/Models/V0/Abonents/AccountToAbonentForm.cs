/*
 * Request body naming the account and product to attach to an abonent; Deconstruct yields
 * ProductId first, then AccountId.
 */
using System;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Abonents
{
    public class AccountToAbonentForm
    {
        [Required(AllowEmptyStrings = false, ErrorMessage = "Не указан идентификатор продукта (ProductId)")]
        public string ProductId { get; set; }

        /// <summary>
        /// JsonRequired rejects a body without AccountId instead of letting it take Guid's default
        /// value.
        /// </summary>
        [Required]
        [JsonRequired]
        public Guid AccountId { get; set; }

        public void Deconstruct(out string productId, out Guid accountId)
        {
            productId = ProductId;
            accountId = AccountId;
        }
    }
}
