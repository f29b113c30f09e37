/*
 * Creates a list of StartCommand objects from a string argument array.
 */
using System.Collections.Generic;

namespace TelnoVik.LIT.ReportsSender.StartCommands
{
    public interface ICommandFactory
    {
        List<StartCommand> Create(string[] args);
    }
}
