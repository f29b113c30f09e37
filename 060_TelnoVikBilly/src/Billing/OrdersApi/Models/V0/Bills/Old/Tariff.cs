/*
 * Tariff entry of that bill with id, name, optional begin and end dates and an optional package
 * state. Each member is opted in to DataContract serialization under its own name, and the
 * nullable members may be left unset.
 */
using System;
using System.Runtime.Serialization;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Bills.Old
{
    [DataContract]
    public class Tariff
    {
        [DataMember(Name = "Id")]
        public string Id { get; set; }

        [DataMember(Name = "Name")]
        public string Name { get; set; }

        [DataMember(Name = "BeginDate")]
        public DateTime? BeginDate { get; set; }

        [DataMember(Name = "EndDate")]
        public DateTime? EndDate { get; set; }

        [DataMember(Name = "State")]
        public PackageState? State { get; set; }
    }
}
