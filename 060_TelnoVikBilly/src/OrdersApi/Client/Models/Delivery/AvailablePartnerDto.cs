/*
 * Partner record that is generic over its sale point type, so courier and ex-works lists can share
 * it.
 */
using System;

namespace TelnoVik.Billy.OrdersApi.Client.Models.Delivery
{
    public class AvailablePartnerDto<TSalePoint>
    {
        public Guid Id { get; set; }
        
        public string? Code { get; set; }
        
        public TSalePoint[]? SalePoints { get; set; }
    }
}
