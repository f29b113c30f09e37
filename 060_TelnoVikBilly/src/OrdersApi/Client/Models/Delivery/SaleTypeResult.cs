namespace TelnoVik.Billy.OrdersApi.Client.Models.Delivery
{
    /// <summary>
    /// The sale type chosen for the order, together with the reasons it was chosen.
    /// </summary>
    public class SaleTypeResult
    {
        public SaleType Type { get; set; }
        
        /// <summary>
        /// Коды причин, согласно которым мы вырешили вывести такой тип продажи
        /// </summary>
        public required SaleTypeReason[] Reasons { get; set; }
        
        /// <summary>
        /// Причины, коды которых указаны выше
        /// </summary>
        public required string[] ReasonDescriptions { get; set; }
    }
}
