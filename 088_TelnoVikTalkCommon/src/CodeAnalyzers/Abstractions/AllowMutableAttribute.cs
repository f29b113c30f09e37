namespace TelnoVik.Talk.Common.CodeAnalyzers.Abstractions;

/// <summary>
/// Marks a class or property that may stay mutable (for example a setter the options binder needs)
/// where the code rules ask for immutable types; the reason is optional.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Field, Inherited = false)]
public sealed class AllowMutableAttribute : Attribute
{
    public AllowMutableAttribute(string? reason = null)
    {
        Reason = reason;
    }

    public string? Reason { get; }
}
