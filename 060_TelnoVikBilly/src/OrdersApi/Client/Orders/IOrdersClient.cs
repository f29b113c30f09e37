/*
 * Groups the order clients by API version. V0 is marked Obsolete, so referencing it raises a
 * warning that points to V1.
 */
using System;

using TelnoVik.Billy.OrdersApi.Client.Orders.V0;
using TelnoVik.Billy.OrdersApi.Client.Orders.V1;
using TelnoVik.Billy.OrdersApi.Client.Orders.V2;

namespace TelnoVik.Billy.OrdersApi.Client.Orders
{
    public interface IOrdersClient
    {
        [Obsolete("Версия API устарела, используйте V1")]
        IOrderClientV0 V0 { get; }

        IOrderClientV1 V1 { get; }

        IOrderClientV2 V2 { get; }
    }
}
