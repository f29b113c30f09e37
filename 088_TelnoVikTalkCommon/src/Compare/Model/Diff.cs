/*
 * Common base for the value, object and collection comparison results.
 */
namespace TelnoVik.Talk.Common.Compare.Model;

public abstract class Diff
{
    protected Diff()
    {
    }
}
