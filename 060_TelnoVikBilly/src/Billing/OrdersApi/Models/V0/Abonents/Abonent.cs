/*
 * Describes an abonent by its identifier, its requisites and the accounts it owns; all three must
 * be present for model validation to pass.
 */
using System;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Abonents
{
    public class Abonent
    {
        /// <summary>
        /// JsonRequired makes deserialization fail when AbonentId is absent, because Required alone
        /// never rejects a Guid, which cannot be null.
        /// </summary>
        [Required]
        [JsonRequired]
        public Guid AbonentId { get; set; }

        [Required]
        public Requisites Requisites { get; set; }

        [Required]
        public Account[] Accounts { get; set; }
    }
}
