/*
 * Serves as the entry point for the versioned order clients. It keeps the network command factory,
 * serializer and timeout given to its constructor and hands the same three to whichever of the V0,
 * V1 and V2 clients a caller asks for. Each version client is built on the first read of its
 * property and cached in a field, so later reads return that same instance.
 */
using JetBrains.Annotations;

using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;
using TelnoVik.Billy.OrdersApi.Client.Orders.V0;
using TelnoVik.Billy.OrdersApi.Client.Orders.V1;
using TelnoVik.Billy.OrdersApi.Client.Orders.V2;

namespace TelnoVik.Billy.OrdersApi.Client.Orders
{
    /// <inheritdoc/>
    [PublicAPI]
    public class OrdersClient : IOrdersClient
    {
        private readonly INetworkCommandFactory networkCommandFactory;
        private readonly int requestTimeoutMills;
        private readonly ISerializer serializer;
        /// <summary>
        /// These stay null until the matching property is first read; the property then builds the
        /// client and stores it here.
        /// </summary>
        private IOrderClientV0 v0Field;
        private IOrderClientV1 v1Field;
        private IOrderClientV2 v2Field;

        /// <param name="networkCommandFactory">Фабрика сетевых команд</param>
        /// <param name="serializer">Реализация сериализатора</param>
        /// <param name="requestTimeoutMills">Таймаут запроса в миллисекундах</param>
        public OrdersClient(INetworkCommandFactory networkCommandFactory, ISerializer serializer, int requestTimeoutMills)
        {
            this.networkCommandFactory = networkCommandFactory;
            this.serializer = serializer;
            this.requestTimeoutMills = requestTimeoutMills;
        }

        /// <inheritdoc/>
        public IOrderClientV0 V0 => v0Field ?? (v0Field = new OrderClientV0(networkCommandFactory, serializer, requestTimeoutMills));

        /// <inheritdoc/>
        public IOrderClientV1 V1 => v1Field ?? (v1Field = new OrderClientV1(networkCommandFactory, serializer, requestTimeoutMills));

        /// <inheritdoc/>
        public IOrderClientV2 V2 => v2Field ?? (v2Field = new OrderClientV2(networkCommandFactory, serializer, requestTimeoutMills));
    }
}
