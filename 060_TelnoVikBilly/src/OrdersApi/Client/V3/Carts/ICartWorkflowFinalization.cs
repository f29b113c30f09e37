using System;
using System.Threading.Tasks;

using TelnoVik.Billy.Billing.OrdersApi.Models;
using TelnoVik.Billy.Billing.OrdersApi.Models.V3;
using TelnoVik.Billy.Billing.OrdersApi.Models.V3.Carts.CartWorkflowFinalization;

namespace TelnoVik.Billy.OrdersApi.Client.V3.Carts;

/// <summary>
/// The Start calls return a boxed Guid. Progress is polled by cart id with the Get status call of
/// the same kind: order or bill.
/// </summary>
public interface ICartWorkflowFinalization
{
    /// <summary>
    /// Запускает процесс создания заказа по корзине 
    /// </summary>
    Task<OrdersApiResult<Box<Guid>, OrdersApiBaseError>> StartOrderCreationProcess(Guid cartId);

    /// <summary>
    /// Запускает процесс создания и оплаты заказа по корзине
    /// </summary>
    Task<OrdersApiResult<Box<Guid>, OrdersApiBaseError>> StartBillCreationProcess(Guid cartId);

    /// <summary>
    /// Получает статус выполнения запущенного создания заказа, если уже получен результат - то он возвращается
    /// </summary>
    Task<OrdersApiResult<CartWorkflowFinalizationStatusModel, OrdersApiBaseError>> GetAsyncOrderStatus(Guid cartId);

    /// <summary>
    /// Получает статус выполнения запущенного создания и оплаты заказа, если уже получен результат - то он возвращается
    /// </summary>
    Task<OrdersApiResult<CartWorkflowFinalizationStatusModel, OrdersApiBaseError>> GetAsyncBillStatus(Guid cartId);
}
