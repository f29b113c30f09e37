using System;
using System.Threading.Tasks;

using TelnoVik.Billy.Billing.OrdersApi.Models;
using TelnoVik.Billy.Billing.OrdersApi.Models.V3.Carts;

namespace TelnoVik.Billy.OrdersApi.Client.V3.Carts;

public interface ICartTariffsClient
{
    /// <summary>
    /// Добавляет тариф в корзину
    /// </summary>
    /// <param name="cartId">Айдишник корзины</param>
    /// <param name="addTariffToCartRequest">Запрос на добавление тарифа</param>
    public Task<OrdersApiResult<AddTariffsToCartResponse, OrdersApiBaseError>> AddTariffAsync(
        Guid cartId,
        AddTariffToCartRequest addTariffToCartRequest);

    /// <summary>
    /// Удаляет тарифы из корзины
    /// </summary>
    /// <param name="cartId">Айдишник корзины</param>
    /// <param name="deleteRequest">Запрос на удаление. Должен быть хотя бы один тариф</param>
    public Task<OrdersApiResult<DeleteTariffsFromCartResponse, OrdersApiBaseError>> DeleteTariffsAsync(
        Guid cartId,
        DeleteTariffsFromCartRequest deleteRequest);

    /// <summary>
    /// Редактирует тарифы в корзине
    /// </summary>
    /// <param name="cartId">Айдишник корзины</param>
    /// <param name="editRequest">Запрос на редактирование</param>
    public Task<OrdersApiResult<EditTariffsInCartResponse, OrdersApiBaseError>> EditTariffsAsync(
        Guid cartId,
        EditTariffInCartRequest[] editRequest);
}
