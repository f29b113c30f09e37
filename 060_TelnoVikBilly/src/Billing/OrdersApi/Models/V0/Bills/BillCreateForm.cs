/*
 * Request to create a bill for a payer from one or more positions, with optional promotions,
 * vendor, price zone, partner and user.
 */
using System;
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.Orders;
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Bills
{
    public class BillCreateForm
    {
        [Required(ErrorMessage = "Плательщик должен быть задан")]
        public AbonentForm Payer { get; set; }

        /// <summary>
        /// Required rejects a null array and MinLength(1) rejects an empty one, both with the same
        /// message, so at least one position is needed.
        /// </summary>
        [Required(ErrorMessage = "Не передан ни один тариф")]
        [MinLength(1, ErrorMessage = "Не передан ни один тариф")]
        public PositionForm[] Positions { get; set; }
        public PromotionForm[] Promotions { get; set; }
        public Guid? VendorId { get; set; }
        public PriceZone PriceZone { get; set; }
        public PartnerForm Partner { get; set; }
        public Guid? UserId { get; set; }

        /// <summary>
        /// Deconstruct exposes only payer, positions and promotions; vendor, price zone, partner
        /// and user have to be read from the properties.
        /// </summary>
        public void Deconstruct(out AbonentForm abonent, out PositionForm[] positions, out PromotionForm[] promotions)
        {
            abonent = Payer;
            positions = Positions;
            promotions = Promotions;
        }
    }
}
