using System;

namespace TelnoVik.LIT.ReportsSender.Views
{
    /// <summary>A node of the left panel's filter tree and the node it hangs under (null for a root).</summary>
    public class FilterDescription
    {
        public FilterDescription(IFilter filter, IFilter parent)
        {
            Filter = filter ?? throw new ArgumentNullException(nameof(filter));
            Parent = parent;
        }

        public IFilter Filter { get; }
        public IFilter Parent { get; }
    }
}
