using System;
using System.Threading.Tasks;

using TelnoVik.Billy.Billing.OrdersApi.Models;
using TelnoVik.Billy.Billing.OrdersApi.Models.V3.Carts;

namespace TelnoVik.Billy.OrdersApi.Client.V3.Carts;

/// <summary>
/// Entry point for cart calls; tariffs, discounts, delivery and finalization are reached through
/// sub-clients instead of methods here.
/// </summary>
public interface ICartsClient
{
    ICartTariffsClient Tariffs { get; }

    ICartDiscountsClient Discounts { get; }

    ICartDeliveryClient Delivery { get; }

    /// <summary>
    /// Finalization turns a cart into an order or a bill; the cart's state is read with GetAsync or
    /// GetCalculatedAsync.
    /// </summary>
    ICartWorkflowFinalization WorkflowFinalization { get;}
    
    /// <summary>
    /// Запрашивает состояние корзины по айдишнику корзины
    /// </summary>
    /// <param name="cartId">Айдишник корзины</param>
    /// <returns>Состояние корзины</returns>
    public Task<OrdersApiResult<CartModelBase, OrdersApiBaseError>> GetAsync(Guid cartId);
    
    /// <summary>
    /// Запрашивает состояние корзины по айдишнику корзины c расчетом
    /// </summary>
    /// <param name="cartId">Айдишник корзины</param>
    /// <returns>Состояние корзины</returns>
    public Task<OrdersApiResult<CalculatedCartModelBase, OrdersApiBaseError>> GetCalculatedAsync(Guid cartId);
    
    /// <summary>
    /// Создает корзину
    /// </summary>
    /// <param name="cartId">Идентификатор корзины</param>
    /// <param name="cartCreateRequest">Запрос на создание</param>
    /// <returns>Результат создания корзины</returns>
    public Task<OrdersApiResult<CartCreateResponse, OrdersApiBaseError>> CreateAsync(
        Guid cartId,
        CartCreateRequest cartCreateRequest);
    
    /// <summary>
    /// Редактирует корзину
    /// </summary>
    /// <param name="cartId">Идентификатор корзины</param>
    /// <param name="cartCreateRequest">Запрос на редактирование</param>
    /// <returns>Результат редактирования корзины</returns>
    public Task<OrdersApiResult<CartCreateResponse, OrdersApiBaseError>> EditAsync(
        Guid cartId,
        CartCreateRequest cartCreateRequest);
}
