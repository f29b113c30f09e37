/*
 * Base for precalculation errors: a required message and a Type discriminator that defaults to the
 * class name. Subclasses override Type.
 */
using Newtonsoft.Json;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors;

[EnableOneOffForPolymorphism]
[JsonConverter(typeof(TreePolymorphicJsonConverter))]
public class PrecalculateBaseError
{
    public required string Message { get; init; }

    [TreeDiscriminator]
    [OneOfDiscriminator]
    public virtual string Type { get; init; } = nameof(PrecalculateBaseError);
}
