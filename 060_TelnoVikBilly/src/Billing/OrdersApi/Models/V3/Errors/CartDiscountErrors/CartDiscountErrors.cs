/*
 * Concrete cart discount errors. Each one passes the message and discount id to the base and
 * overrides Type with its class name and the base name joined by a colon, for example
 * "DiscountExpired:CartDiscountErrorBase". The classes differ only in that Type value, so after
 * serialization the Type string is the only thing that tells them apart.
 */
namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors.CartDiscountErrors;

public class DiscountExpired : CartDiscountErrorBase
{
    public DiscountExpired(string message, Guid discountId) : base(message, discountId)
    {
    }

    /// <summary>
    /// Type is expression-bodied, so it has no setter for a deserializer to use, and it always
    /// reflects the runtime class.
    /// </summary>
    public override string Type => $"{nameof(DiscountExpired)}:{nameof(CartDiscountErrorBase)}";
}

public class DiscountInCartExpired : CartDiscountErrorBase
{
    public DiscountInCartExpired(string message, Guid discountId) : base(message, discountId)
    {
    }

    public override string Type => $"{nameof(DiscountInCartExpired)}:{nameof(CartDiscountErrorBase)}";
}

public class DiscountUnavailable : CartDiscountErrorBase
{
    public DiscountUnavailable(string message, Guid discountId) : base(message, discountId)
    {
    }

    public override string Type => $"{nameof(DiscountUnavailable)}:{nameof(CartDiscountErrorBase)}";
}

public class DiscountIsNotCompatible : CartDiscountErrorBase
{
    public DiscountIsNotCompatible(string message, Guid discountId) : base(message, discountId)
    {
    }

    public override string Type => $"{nameof(DiscountIsNotCompatible)}:{nameof(CartDiscountErrorBase)}";
}

public class DiscountExceedingValue : CartDiscountErrorBase
{
    public DiscountExceedingValue(string message, Guid discountId) : base(message, discountId)
    {
    }

    public override string Type => $"{nameof(DiscountExceedingValue)}:{nameof(CartDiscountErrorBase)}";
}

public class DiscountWrongValue : CartDiscountErrorBase
{
    public DiscountWrongValue(string message, Guid discountId) : base(message, discountId)
    {
    }

    public override string Type => $"{nameof(DiscountWrongValue)}:{nameof(CartDiscountErrorBase)}";
}

public class DiscountAmbiguousSettings : CartDiscountErrorBase
{
    public DiscountAmbiguousSettings(string message, Guid discountId) : base(message, discountId)
    {
    }

    public override string Type => $"{nameof(DiscountAmbiguousSettings)}:{nameof(CartDiscountErrorBase)}";
}

/// <summary>
/// A new error kind needs a subclass with a constructor that forwards to the base and a Type
/// override in the same Derived:Base form.
/// </summary>
public class DiscountDuplicate : CartDiscountErrorBase
{
    public DiscountDuplicate(string message, Guid discountId) : base(message, discountId)
    {
    }

    public override string Type => $"{nameof(DiscountDuplicate)}:{nameof(CartDiscountErrorBase)}";
}
