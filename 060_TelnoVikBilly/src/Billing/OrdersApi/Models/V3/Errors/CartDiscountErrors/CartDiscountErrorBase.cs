/*
 * Base for cart discount errors, carrying a message and the discount id. Type is computed on each
 * read and has no setter, so subclasses change it only by overriding it. The base reports
 * "CartDiscountErrorBase".
 */
using Newtonsoft.Json;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors.CartDiscountErrors;

[EnableOneOffForPolymorphism]
[JsonConverter(typeof(TreePolymorphicJsonConverter))]
public class CartDiscountErrorBase
{
    public CartDiscountErrorBase(string message, Guid discountId)
    {
        Message = message;
        DiscountId = discountId;
    }

    [TreeDiscriminator]
    public virtual string Type => nameof(CartDiscountErrorBase);

    public string Message { get; init; }
    public Guid DiscountId { get; init; }
}
