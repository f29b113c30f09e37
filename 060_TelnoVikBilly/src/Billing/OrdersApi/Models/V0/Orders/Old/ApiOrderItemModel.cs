/*
 * Order summary that serializes both to XML under an order root and through DataContract, using
 * hyphenated names such as created-ticks. It holds the identifier, amount, creation ticks, payable
 * flag, number, product code, state and tariffs.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Orders.Old
{
    [XmlRoot(ElementName = "order")]
    [DataContract]
    public class ApiOrderItemModel
    {
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor; starting Tariffs as an empty
        /// array means code reading an order built here finds an empty list instead of null.
        /// </summary>
        public ApiOrderItemModel()
        {
            Tariffs = new ApiTariffModel[0];
        }
        
        [XmlElement("id")]
        [DataMember(Name = "id")]
        public Guid Id { get; set; }

        [XmlElement("amount")]
        [DataMember(Name = "amount")]
        public decimal Amount { get; set; }

        [XmlElement("created-ticks")]
        [DataMember(Name = "created-ticks")]
        public long CreatedTicks { get; set; }

        [XmlElement("is-payable")]
        [DataMember(Name = "is-payable")]
        public bool IsPayable { get; set; }

        [XmlElement("number")]
        [DataMember(Name = "number")]
        public string Number { get; set; }

        [XmlElement("product-code")]
        [DataMember(Name = "product-code")]
        public int ProductCode { get; set; }

        [XmlElement("state")]
        [DataMember(Name = "state")]
        public ApiOrderState State { get; set; }

        /// <summary>
        /// XmlArray and XmlArrayItem write the entries as one tariffs element holding a tariff
        /// element for each entry.
        /// </summary>
        [XmlArray(ElementName = "tariffs")]
        [XmlArrayItem(ElementName = "tariff")]
        [DataMember(Name = "tariffs")]
        public ApiTariffModel[] Tariffs { get; set; }
    }
}
