/*
 * Turns command-line arguments into start commands by asking the FNS factory, then the PFR
 * factory, so FNS commands come first in the list. Both factories get the full argument array and
 * each reacts only to its own keys.
 */
using System.Collections.Generic;
using TelnoVik.LIT.ReportsSender.StartCommands.Fns;
using TelnoVik.LIT.ReportsSender.StartCommands.Pfr;

namespace TelnoVik.LIT.ReportsSender.StartCommands
{
    public class CommandFactory : ICommandFactory
    {
        public CommandFactory(IFnsCommandsFactory fnsCommandsFactory, IPfrCommandsFactory pfrCommandsFactory)
        {
            this.fnsCommandsFactory = fnsCommandsFactory;
            this.pfrCommandsFactory = pfrCommandsFactory;
        }

        public List<StartCommand> Create(string[] args)
        {
            var commands = new List<StartCommand>();
            commands.AddRange(fnsCommandsFactory.CreateCommands(args));
            commands.AddRange(pfrCommandsFactory.CreateCommands(args));
            return commands;
        }

        private readonly IFnsCommandsFactory fnsCommandsFactory;
        private readonly IPfrCommandsFactory pfrCommandsFactory;
    }
}
