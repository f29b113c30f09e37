/*
 * Second order API version: the V0 operations on V1 models, plus order update, batch tariff
 * editing, discount management, available products and delivery setup.
 */
using System;
using System.Threading.Tasks;

using TelnoVik.Billy.Billing.OrdersApi.Models.V1.Bills;
using TelnoVik.Billy.Billing.OrdersApi.Models.V1.Delivery;
using TelnoVik.Billy.Billing.OrdersApi.Models.V1.Discounts;
using TelnoVik.Billy.Billing.OrdersApi.Models.V1.Orders;
using TelnoVik.Billy.OrdersApi.Client.Models.Delivery;

namespace TelnoVik.Billy.OrdersApi.Client.Orders.V1
{
    public interface IOrderClientV1
    {
        /// <summary>
        /// As in V0, billing and creation return a location string along with the result.
        /// </summary>
        Task<(OrdersApiResult<Guid> result, string location)> BillByOrderAsync(Guid orderId, Guid billId);
        Task<(OrdersApiResult<Guid> result, string location)> CreateAsync(Guid orderId, OrderCreateForm orderForm);
        /// <summary>
        /// Reuses OrderCreateForm, so an update sends the same shape as creation.
        /// </summary>
        Task<OrdersApiResult> UpdateAsync(Guid orderId, OrderCreateForm orderForm);
        Task<OrdersApiResult<Order>> GetOrderByIdAsync(Guid orderId);
        Task<OrdersApiResult> AddTariffsAsync(Guid orderId, OrderPositionForm[] orderPositionForms);
        Task<OrdersApiResult<Guid[]>> DeleteTariffsFromOrderAsync(Guid orderId, DeleteOrderTariffsForm deleteForm);
        Task<OrdersApiResult> EditTariffsAsync(Guid orderId, OrderPositionForm[] orderPositionForms);
        /// <summary>
        /// Discounts are removed by id but added through a form; GetApplicableDiscountsAsync lists
        /// the candidates.
        /// </summary>
        Task<OrdersApiResult> DeleteDiscountsAsync(Guid orderId, Guid[] discountIds);
        Task<OrdersApiResult> AddDiscountsAsync(Guid orderId, AddOrderDiscountsForm discountsForm);
        Task<OrdersApiResult<ApplicableDiscountsModel>> GetApplicableDiscountsAsync(Guid orderId);
        /// <summary>
        /// scenarioTypes is params, so callers may pass any number of values or none. These are the
        /// V0 Bills OrderType values, not the V3 enum of the same name.
        /// </summary>
        Task<OrdersApiResult<AvailableProductsResponse>> GetAvailableProductsAsync(Guid orderId, params Billing.OrdersApi.Models.V0.Bills.OrderType[] scenarioTypes);
        Task<OrdersApiResult<OrderDelivery>> GetDeliveryAsync(Guid orderId);
        Task<OrdersApiResult> SetDeliveryAsync(Guid orderId, OrderDelivery delivery);
        /// <summary>
        /// Asks whether the order needs delivery; GetDeliveryAsync and SetDeliveryAsync read and
        /// write the delivery itself.
        /// </summary>
        Task<OrdersApiResult<DeliveryAvailabilityResponse>> GetDeliveryNecessityAsync(Guid orderId);
        Task<OrdersApiResult<GetDeliveryPartnersSuccessResult>> GetAvailableDeliveryPoints(Guid orderId, GetAvailableDeliveryPointsRequest request);
    }
}
