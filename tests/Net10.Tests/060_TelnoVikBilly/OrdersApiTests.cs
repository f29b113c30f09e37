/*
 * Drives the orders API clients, the v0/v1 client and the v3 client, against a loopback HTTP
 * server whose answers are set per method and path with On. Each test then checks how the calls'
 * results wrap those answers. The first test places and reads an order, a cart and a bill. The
 * second checks that an error body is read as the error type it names, and that a request to a
 * path with no set answer still returns a result carrying an error.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.Bills;
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.Orders;
using TelnoVik.Billy.Billing.OrdersApi.Models.V3.Carts;
using TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors;
using TelnoVik.Billy.OrdersApi.Client;
using TelnoVik.Billy.OrdersApi.Client.V3;
using Tests.TelnoVikBilly;
using Xunit;
using OrderCreateForm = TelnoVik.Billy.Billing.OrdersApi.Models.V1.Orders.OrderCreateForm;

namespace Tests.TelnoVikBillyOrders
{
    /// <summary>
    /// Orders API clients (part 060, v0/v1 and v3) against the loopback billing stand-in.
    /// </summary>
    public class OrdersApiTests
    {
        [Fact]
        public async Task Places_and_reads_an_order_a_cart_and_a_bill()
        {
            Guid orderId = Guid.NewGuid(), cartId = Guid.NewGuid(), billId = Guid.NewGuid(), payerId = Guid.NewGuid();
            // The same Guids go into the paths and the JSON bodies, so each client call hits the
            // route set for it and the asserts can compare against them. The order POST answers
            // 201 with a Location header.
            using var billing = new BillingStandIn()
                .On("POST", $"orders/v1/orders/{orderId}", 201, "", ("Location", $"/orders/v1/orders/{orderId}"))
                .On("GET", $"orders/v1/orders/{orderId}", 200, $"{{\"OrderId\":\"{orderId}\",\"PayerId\":\"{payerId}\"}}")
                .On("POST", $"orders/v3/carts/{cartId}", 200, $"{{\"CartId\":\"{cartId}\"}}")
                .On("GET", $"orders/v3/carts/{cartId}", 200, $"{{\"Id\":\"{cartId}\",\"Type\":\"CartModel:CartModelBase\",\"PayerAbonentId\":\"{payerId}\"}}")
                .On("GET", $"orders/v0/bills/{billId}", 200, $"{{\"Id\":\"{billId}\",\"Amount\":1500.50,\"PaymentState\":0,\"PayerId\":\"{payerId}\"}}");
            var token = Guid.NewGuid();
            var orders = BillingOrdersApiClientFactory.NginxInstance.CreateWithUrl(billing.Url, token);
            // Both clients share the server URL and one token.
            var v3 = BillingOrdersApiV3ClientFactory.NginxInstance.CreateWithUrl(billing.Url, token);

            var placed = await orders.Orders.V1.CreateAsync(orderId, new OrderCreateForm { Payer = new AbonentForm { AbonentId = payerId }, Partner = new PartnerForm() });
            var order = await orders.Orders.V1.GetOrderByIdAsync(orderId);
            var cartCreated = await v3.Carts.CreateAsync(cartId, new CartCreateRequest { Abonent = new AbonentRequest { AbonentId = payerId } });
            var cart = await v3.Carts.GetAsync(cartId);
            var bill = await orders.Bill.GetBillByIdAsync(billId);

            Assert.Equal(orderId, placed.result.EnsuredValue);
            Assert.Equal($"/orders/v1/orders/{orderId}", placed.location);
            // The body the client sent is taken from the server's recorded requests to check that
            // the payer id was written under Payer.AbonentId.
            var sentOrder = JObject.Parse(billing.Requests.First(r => r.Method == "POST" && r.Path.StartsWith("orders/v1")).Body);
            Assert.Equal(payerId, (Guid)sentOrder["Payer"]!["AbonentId"]!);
            Assert.Equal(payerId, order.EnsuredValue.PayerId);
            Assert.Equal(cartId, cartCreated.EnsuredValue.CartId);
            // The cart answer names "CartModel:CartModelBase" as its Type, and the client must
            // return it as the derived CartModel, not the base.
            Assert.Equal(payerId, Assert.IsType<CartModel>(cart.EnsuredValue).PayerAbonentId);
            Assert.Equal(1500.50m, bill.EnsuredValue.Amount);
            // PaymentState 0 in the JSON reads as PaymentState.UnPaid.
            Assert.Equal(PaymentState.UnPaid, bill.Value.PaymentState);
        }

        [Fact]
        public async Task An_error_answer_is_read_as_the_most_specific_error_model()
        {
            var cartId = Guid.NewGuid();
            using var billing = new BillingStandIn()
                .On("GET", $"orders/v3/carts/{cartId}", 404, "{\"Type\":\"CartNotFound:NotFound:OrdersApiBaseError\",\"Message\":\"no cart\"}");
            var v3 = BillingOrdersApiV3ClientFactory.NginxInstance.CreateWithUrl(billing.Url, Guid.NewGuid());

            var cart = await v3.Carts.GetAsync(cartId);
            // A second, fresh cart id has no route on the server. The test expects the call to
            // return normally, with the failure only in its Error.
            var missingCart = await v3.Carts.GetAsync(Guid.NewGuid());

            // On an error answer, Value is null while the status code and error model are filled
            // in.
            Assert.Null(cart.Value);
            Assert.Equal(HttpStatusCode.NotFound, cart.HttpStatusCode);
            Assert.Equal("no cart", Assert.IsType<CartNotFound>(cart.Error).Message);
            Assert.Contains("No answer from server", missingCart.Error.Message);
        }
    }
}
