/*
 * List of order summaries; in XML each one is written as its own order element directly under
 * orders, with no extra wrapper, while DataContract names the list orders.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Orders.Old
{
    [XmlRoot(ElementName = "orders")]
    [DataContract]
    public class ApiOrdersModel
    {
        [XmlElement("order")]
        [DataMember(Name = "orders")]
        public ApiOrderItemModel[] Orders { get; set; }
    }
}
