/*
 * A bill shape for DataContract serialization; each member is opted in explicitly under a name
 * equal to its property, so a property without DataMember would not be serialized.
 */
using System;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Bills.Old
{
    [DataContract]
    public class Bill
    {
        [DataMember(Name = "Id")]
        public Guid Id { get; set; }

        [DataMember(Name = "OrderNumber")]
        public string OrderNumber { get; set; }

        [DataMember(Name = "CreateDate")]
        public DateTime CreateDate { get; set; }

        [DataMember(Name = "Amount")]
        public decimal Amount { get; set; }

        [DataMember(Name = "Tariffs")]
        public Tariff[] Tariffs { get; set; }

        [DataMember(Name = "Platform")]
        public Platform Platform {
            get;
            set;
        }
    }
}
