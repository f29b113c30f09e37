/*
 * Holds an abonent's requisites: identifier, Inn, an optional Kpp object, client type and name.
 */
using System;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Abonents
{
    public class Requisites
    {
        [Required]
        [JsonRequired]
        public Guid RequisiteId { get; set; }

        /// <summary>
        /// Inn here is only checked for being non-empty, with no digit pattern as in the create
        /// form.
        /// </summary>
        [Required(AllowEmptyStrings = false)]
        public string Inn { get; set; }

        /// <summary>
        /// Kpp has no Required attribute and may be null.
        /// </summary>
        public Kpp Kpp { get; set; }

        [Required]
        [JsonRequired]
        [EnumDataType(typeof(ClientType), ErrorMessage = "Значение вне диапазона доступных значений")]
        public ClientType ClientType { get; set; }

        [Required(AllowEmptyStrings = false)]
        public string Name { get; set; }
    }
}
