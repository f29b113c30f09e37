/*
 * Comparison settings; the excluded-attribute list starts empty, so no property is skipped unless
 * one is set.
 */
namespace TelnoVik.Talk.Common.Compare;

public class CompareOptions
{
    public CompareOptions()
    {
        NonComparablePropertyAttributes = Array.Empty<Type>();
    }

    public Type[] NonComparablePropertyAttributes { get; set; }
}
