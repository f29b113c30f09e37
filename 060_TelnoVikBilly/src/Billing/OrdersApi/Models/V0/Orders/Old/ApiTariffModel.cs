/*
 * Tariff line of an order with name, count and descriptions. Because XmlElement is placed on an
 * array, each description string becomes a separate descriptions element; the default is an empty
 * array.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Orders.Old
{
    [XmlRoot("tariff")]
    [DataContract]
    public class ApiTariffModel
    {
        [XmlElement("name")]
        [DataMember(Name = "name")]
        public string Name { get; set; }

        [XmlElement("count")]
        [DataMember(Name = "count")]
        public int Count { get; set; }

        [XmlElement("descriptions")]
        [DataMember(Name = "descriptions")]
        public string[] Descriptions { get; set; } = Array.Empty<string>();
    }
}
