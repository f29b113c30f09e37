/*
 * Chooses which CounterType a command falls under, given its current state.
 */
using TelnoVik.LIT.KELite.Tools.Commands;
using TelnoVik.LIT.ReportsSender.AddReports.CommandHolder;

namespace TelnoVik.LIT.ReportsSender.AddReports
{
    public interface ICounterResolver
    {
        CounterType Resolve(ICommand command, AddDocumentCommandState commandState);
    }
}
