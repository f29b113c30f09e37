/*
 * Returns a never-null IEDOKConnectionForm for a given MainFormAction.
 */
using TelnoVik.LIT.ReportsSender.Actions;

namespace TelnoVik.LIT.ReportsSender.Gui.EDOKConnection
{
    public interface IEDOKConnectionFormSingleton
    {
        [NotNull]
        IEDOKConnectionForm GetOrCreateFor([NotNull] MainFormAction action);
    }
}
