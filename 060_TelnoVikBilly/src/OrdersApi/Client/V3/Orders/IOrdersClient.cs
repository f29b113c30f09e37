using System;
using System.Threading.Tasks;

using TelnoVik.Billy.Billing.OrdersApi.Models;
using TelnoVik.Billy.Billing.OrdersApi.Models.V3;
using TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors;
using TelnoVik.Billy.Billing.OrdersApi.Models.V3.Orders;

#nullable enable

namespace TelnoVik.Billy.OrdersApi.Client.V3.Orders;

/// <summary>
/// Version 3 orders client; every call returns an OrdersApiResult that holds either a value or an
/// OrdersApiBaseError.
/// </summary>
public interface IOrdersClient
{
    /// <summary>
    /// Создает поток измененных заказов, начиная с exclusiveTimestamp. 
    /// </summary>
    Task<OrdersApiResult<OrderFeedResponse, OrdersApiBaseError>> GetOrderFeed(long exclusiveTimestamp);

    /// <summary>
    /// Создает поток измененных заказов полного состояния, начиная с exclusiveTimestamp
    /// Заказ полного состояния возвращает не тот заказ, который попадает в поток, а тот,
    /// который есть актуальным на момент создания запроса.
    ///
    /// parent/child: части комплекта считаются за отдельные подзаказы в выдаче,
    /// и каждый подзаказ является полным, что значит, что если прийдет один feed-заказ,
    /// и указанный в нем Id идёт в качестве MainOrder также в другом заказе, этот заказ тоже вернется
    /// с сохранением своих субзаказов – то есть заказов с тем же MainOrderId
    ///
    /// .B2B: аналог см. в GetFullStateOrderFeedGroupByAnonymousCarts, группировка заказов не происходит
    /// .B2B: если заказ с таким Id уже не существует, то возвращается результат с ошибкой, при этом в ней
    /// не будет Id самого заказа, а будет только параметр SearchCriteria
    /// </summary>
    Task<OrdersApiResult<OrdersApiBatchResult<Guid, OrderModel, OrderSearchError>[], OrdersApiBaseError>>
        GetFullStateOrderFeed(long exclusiveTimestamp);

    /// <summary>
    /// Позволяет в батч-режиме получить состояние заказов на текущий момент.
    /// Заказ полного состояния возвращает не тот заказ, который попадает в поток, а тот,
    /// который есть актуальным на момент создания запроса.
    ///
    /// parent/child: части комплекта считаются за отдельные подзаказы в выдаче,
    /// и каждый подзаказ является полным, что значит, что если прийдет один feed-заказ,
    /// и указанный в нем Id идёт в качестве MainOrder также в другом заказе, этот заказ тоже вернется
    /// с сохранением своих субзаказов – то есть заказов с тем же MainOrderId
    ///
    /// .B2B: Если заказ с таким Id уже не существует, то возвращается результат с ошибкой, при этом в ней
    /// не будет Id самого заказа, а будет только параметр SearchCriteria
    /// </summary>
    Task<OrdersApiResult<OrdersApiBatchResult<Guid, OrderModel, OrderSearchError>[], OrdersApiBaseError>>
        FindOrdersByIds(Guid[] orderIds);

    /// <summary>
    /// Ручная активация заказа 
    /// </summary>
    Task<OrdersApiResult<Success, OrdersApiBaseError>> ActivateOrder(Guid orderId);

    /// <summary>
    /// Ручная деактивация заказа
    /// </summary>
    Task<OrdersApiResult<Success, OrdersApiBaseError>> DeactivateOrder(Guid orderId);
}
