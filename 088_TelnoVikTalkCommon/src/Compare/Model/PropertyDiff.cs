/*
 * Pairs a property name with the diff of its two values.
 */
namespace TelnoVik.Talk.Common.Compare.Model;

public class PropertyDiff
{
    public PropertyDiff(string name, Diff diff)
    {
        Name = name;
        Diff = diff;
    }

    public string Name { get; }

    public Diff Diff { get; }
}
