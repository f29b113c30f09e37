/*
 * Control exposing a DCDataProvider and initialised with a required synchronization context.
 */
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.ReportsSender.Views
{
    public interface IDataProviderControl
    {
        DCDataProvider DataProvider { get; }
        void Init([NotNull] ISynchronizationContext synchronizationContext);
    }
}
