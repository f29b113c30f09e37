/*
 * Sale scenario for a cart tariff: a scenario type that must be set, and an optional order package
 * id.
 */
using System.ComponentModel.DataAnnotations;
using TelnoVik.Billy.Billing.OrdersApi.Models.V3.Orders;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Carts
{
    public class CartScenarioRequest
    {
        [Required(AllowEmptyStrings = false, ErrorMessage = "Сценарий продажи должен быть указан")]
        public required ScenarioType ScenarioType { get; set; }

        public Guid? OrderPackageId { get; set; }
    }
}
