/*
 * Same shape as IFnsCommandsFactory, but params lets callers pass arguments individually.
 */
using System.Collections.Generic;

namespace TelnoVik.LIT.ReportsSender.StartCommands.Pfr
{
    public interface IPfrCommandsFactory
    {
        IEnumerable<StartCommand> CreateCommands(params string[] args);
    }
}
