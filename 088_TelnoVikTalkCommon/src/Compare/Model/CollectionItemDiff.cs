/*
 * Pairs a collection index with the diff found at that position.
 */
namespace TelnoVik.Talk.Common.Compare.Model;

public class CollectionItemDiff
{
    public CollectionItemDiff(int index, Diff diff)
    {
        Index = index;
        Diff = diff;
    }

    public int Index { get; }

    public Diff Diff { get; }
}
