/*
 * Package lifecycle states numbered from 1; zero matches no member.
 */
using System.Xml.Serialization;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Bills.Old
{
    public enum PackageState
    {
        Inactive = 1,
        Active = 2,
        Deactivated = 3
    }
}
