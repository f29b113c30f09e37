/*
 * Initialize takes a SearchDataProvider and synchronization context; Activate takes no arguments.
 */
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.ReportsSender.Views.Search
{
    public interface ISearchControl
    {
        void Initialize(SearchDataProvider provider, ISynchronizationContext synchronizationContext);
        void Activate();
    }
}
