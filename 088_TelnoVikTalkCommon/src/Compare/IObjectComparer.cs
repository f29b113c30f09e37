/*
 * Contract for comparing two objects into a Diff. Either side and the options may be null.
 */
using TelnoVik.Talk.Common.Compare.Model;

namespace TelnoVik.Talk.Common.Compare
{
    public interface IObjectComparer
    {
        Diff Compare(object? before, object? after, CompareOptions? compareOptions = null);
    }
}
