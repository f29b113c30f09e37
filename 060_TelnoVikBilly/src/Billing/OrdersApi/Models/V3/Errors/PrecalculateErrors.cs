/*
 * Three kinds of precalculation error. Each only overrides the Type initializer with its own name
 * and the base name, for example "PrecalculateValidationError:PrecalculateBaseError". Message
 * stays required in all of them.
 */
namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors;

public class PrecalculatePriceCalculationError : PrecalculateBaseError
{
    public override string Type { get; init; } = $"{nameof(PrecalculatePriceCalculationError)}:{nameof(PrecalculateBaseError)}";
}

public class PrecalculateUncategorizedError : PrecalculateBaseError
{
    public override string Type { get; init; } = $"{nameof(PrecalculateUncategorizedError)}:{nameof(PrecalculateBaseError)}";
}

public class PrecalculateValidationError : PrecalculateBaseError
{
    public override string Type { get; init; } = $"{nameof(PrecalculateValidationError)}:{nameof(PrecalculateBaseError)}";
}
