/*
 * A Kpp value paired with its organization type; here the value is required, so it must be a
 * non-empty nine-digit string, and the type must be a defined OrganizationKppType member.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Abonents
{
    public class Kpp
    {
        [Required(AllowEmptyStrings = false)]
        [RegularExpression(@"^\d{9}$")]
        public string Value { get; set; }

        [Required]
        [JsonRequired]
        [EnumDataType(typeof(OrganizationKppType), ErrorMessage = "Значение вне диапазона доступных значений")]
        public OrganizationKppType OrganizationKppType { get; set; }
    }
}
