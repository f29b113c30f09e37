/*
 * ProductSystem goes to JSON by member name; ResourceType goes to XML as the digit strings set by
 * XmlEnum.
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.ProductInfo
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ProductSystem
    {
        Billy = 0,
        Cs = 1,
        CsAndBilly = 2
    }

    public enum ResourceType
    {
        [XmlEnum("0")]
        Unknown = 0,

        [XmlEnum("1")]
        Static = 1,

        [XmlEnum("2")]
        Dynamic = 2
    }
}
