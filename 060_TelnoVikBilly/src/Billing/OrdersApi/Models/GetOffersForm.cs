/*
 * Request form for fetching offers. An abonent and a product id are required, while order, price
 * zone, scenario types, partner and user are optional; Deconstruct exposes the three core fields
 * for tuple-style unpacking.
 */
using System;
using System.ComponentModel.DataAnnotations;

using Newtonsoft.Json;

using TelnoVik.Billy.Billing.OrdersApi.Models.V0.Bills;
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.Orders;

namespace TelnoVik.Billy.Billing.OrdersApi.Models;

public class GetOffersForm
{
    /// <summary>
    /// Required both by model validation and by Json.NET, which throws during deserialization if
    /// the property is missing or null.
    /// </summary>
    [Required]
    [JsonProperty(Required = Required.Always)]
    public AbonentForm Abonent { get; set; }

    [Required(AllowEmptyStrings = false)]
    public string ProductId { get; set; }

    public Guid? OrderId { get; set; }

    public PriceZone PriceZone { get; set; }

    public OrderType[] ScenarioTypes { get; set; }

    public PartnerForm Partner { get; set; }

    public Guid? UserId { get; set; }

    public void Deconstruct(out AbonentForm abonentForm, out string productId, out Guid? orderId)
    {
        abonentForm = Abonent;
        productId = ProductId;
        orderId = OrderId;
    }
}
