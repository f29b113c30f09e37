/*
 * Result of a product availability check, split into available and unavailable lists. Both arrays
 * and ProductId start as empty values instead of null.
 */
namespace TelnoVik.Billy.Billing.OrdersApi.Models.V1.Orders;

public class AvailableProductsResponse
{
    public AvailableProduct[] AvailableProducts { get; set; } = Array.Empty<AvailableProduct>();
    public UnavailableProduct[] UnavailableProducts { get; set; } = Array.Empty<UnavailableProduct>();
}

public class AvailableProduct
{
    public string ProductId { get; set; } = "";
}
