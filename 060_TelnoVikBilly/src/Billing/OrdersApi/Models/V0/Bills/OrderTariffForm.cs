/*
 * Tariff choice inside an order position, with an optional custom price, settings, and modifiers
 * that nest the same shape recursively. A null price skips the range check, while a negative price
 * such as -1 fails it.
 */
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Bills
{
    public class OrderTariffForm
    {
        [Required(AllowEmptyStrings = false)]
        public string TariffId { get; set; }

        [Range(0, double.MaxValue)]
        public decimal? CustomPrice { get; set; }
        public Setting[] Settings { get; set; }
        public OrderTariffForm[] Modifiers { get; set; }
    }
}
