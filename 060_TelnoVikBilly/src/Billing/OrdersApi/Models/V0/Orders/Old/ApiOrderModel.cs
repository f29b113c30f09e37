/*
 * Full order for XML and DataContract output: the fields of the order summary plus the payer
 * identifier and recipient identifiers, under the same hyphenated names and the same order root
 * element.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Orders.Old
{
    [XmlRoot(ElementName = "order")]
    [DataContract]
    public class ApiOrderModel
    {
        /// <summary>
        /// Both arrays start empty, so an order without tariffs or recipients exposes empty lists
        /// rather than null; XmlSerializer also calls this constructor when reading.
        /// </summary>
        public ApiOrderModel()
        {
            RecipientIds = new Guid[0];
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
        /// Tariffs nest as a tariffs element with one tariff child each, as in the summary model.
        /// </summary>
        [XmlArray(ElementName = "tariffs")]
        [XmlArrayItem(ElementName = "tariff")]
        [DataMember(Name = "tariffs")]
        public ApiTariffModel[] Tariffs { get; set; }

        [XmlElement("payer-id")]
        [DataMember(Name = "payer-id")]
        public Guid PayerId { get; set; }

        /// <summary>
        /// Recipient identifiers are written as a recipient-ids element with one id child per Guid.
        /// </summary>
        [XmlArray(ElementName = "recipient-ids")]
        [XmlArrayItem(ElementName = "id")]
        [DataMember(Name = "recipient-ids")]
        public Guid[] RecipientIds { get; set; }
    }
}
