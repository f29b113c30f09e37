/*
 * XmlEnum attributes make XmlSerializer write order states as digits, not names.
 */
using System.Xml.Serialization;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Orders.Old
{
    public enum ApiOrderState
    {
        [XmlEnum("0")]
        Paid = 0,

        [XmlEnum("1")]
        Unpaid = 1,

        [XmlEnum("2")]
        Shipped = 2
    }
}
