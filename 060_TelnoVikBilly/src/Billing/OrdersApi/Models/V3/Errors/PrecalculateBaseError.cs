using Newtonsoft.Json;
using TelnoVik.Catalogue.Objects.Serialization.TreePolymorphicJsonConverter;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors;

[EnableOneOffForPolymorphism]
[Converter(typeof(TreePolymorphicJsonConverter))]
public class PrecalculateBaseError
{
    public required string Message { get; init; }

    [TreeDiscriminator]
    [OneOfDiscriminator]
    public virtual string Type { get; init; } = nameof(PrecalculateBaseError);
}
