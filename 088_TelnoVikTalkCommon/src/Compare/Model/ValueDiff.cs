/*
 * Leaf result holding both values and the kind of change; the absent side is null for additions
 * and deletions.
 */
namespace TelnoVik.Talk.Common.Compare.Model;

public class ValueDiff : Diff
{
    public ValueDiff(ValueDiffType diffType, object? before, object? after)
    {
        DiffType = diffType;
        Before = before;
        After = after;
    }

    public ValueDiffType DiffType { get; }

    public object? Before { get; }

    public object? After { get; }
}
