/*
 * Refers to an abonent by identifier; JsonRequired makes a body without AbonentId fail to
 * deserialize.
 */
using System;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Bills
{
    public class AbonentForm
    {
        [Required]
        [JsonRequired]
        public Guid AbonentId { get; set; }
    }
}
