/*
 * Turns a string argument array into a sequence of StartCommand objects.
 */
using System.Collections.Generic;

namespace TelnoVik.LIT.ReportsSender.StartCommands.Fns
{
    public interface IFnsCommandsFactory
    {
        IEnumerable<StartCommand> CreateCommands(string[] args);
    }
}
