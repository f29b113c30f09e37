/*
 * Carries a value that may be absent, as returned by the TryGet methods. None and default
 * instances have HasValue false and throw from Value, while FromValue marks a value as present
 * even when it is null.
 */
namespace TelnoVik.Talk.DistributedCache.Abstractions;

public readonly struct MaybeValue<TValue>
{
    private readonly TValue _value;

    private MaybeValue(TValue value)
    {
        HasValue = true;
        _value = value;
    }

    public bool HasValue { get; }

    public TValue Value
    {
        get
        {
            if (HasValue)
                return _value;

            throw new InvalidOperationException("A value is not available for this instance");
        }
    }

    public static readonly MaybeValue<TValue> None;

    public static MaybeValue<TValue> FromValue(TValue value) => new(value);
}
