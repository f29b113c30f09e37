/*
 * Builds check and send FNS commands from command-line keys, each carrying the comma-separated
 * report ids from its key's value. Keys are compared case-insensitively and unknown keys are
 * ignored.
 */
using System;
using System.Collections.Generic;

using log4net;

namespace TelnoVik.LIT.ReportsSender.StartCommands.Fns
{
    public class FnsCommandsFactory : IFnsCommandsFactory
    {
        private static readonly ILog log = LogManager.GetLogger(string.Empty);
        private readonly ICommandsHelper commandsHelper;

        public FnsCommandsFactory(ICommandsHelper commandsHelper)
        {
            this.commandsHelper = commandsHelper;
        }

        public IEnumerable<StartCommand> CreateCommands(string[] args)
        {
            var commands = new List<StartCommand>();
            var commandsInfo = commandsHelper.GetCommandsInfo(args);
            // "--check"/"-c" and "--send"/"-s" cannot both match one key, so each key yields at
            // most one command.
            foreach (string command in commandsInfo.Keys)
            {
                string anDcIdsStr = commandsInfo.Get(command);
                if (command.Equals("--check", StringComparison.OrdinalIgnoreCase) ||
                    command.Equals("-c", StringComparison.OrdinalIgnoreCase))
                {
                    commands.Add(new CheckFnsCommand(ExtractGuids(anDcIdsStr)));                
                }
                if (command.Equals("--send", StringComparison.OrdinalIgnoreCase) ||
                    command.Equals("-s", StringComparison.OrdinalIgnoreCase))
                {
                    commands.Add(new SendFnsCommand(ExtractGuids(anDcIdsStr)));                    
                }
            }
            return commands;
        }

        private Guid[] ExtractGuids(string dcIds)
        {
            // Each comma-separated part is parsed. Repeats are dropped, keeping first-seen order,
            // and parts that fail to parse are logged and skipped. "id1,junk,id1" gives one Guid,
            // and an all-invalid value gives an empty array, not an error.
            string[] dcIdsParts = dcIds.Split(',');
            var guids = new List<Guid>(dcIdsParts.Length);
            foreach (var dcId in dcIdsParts)
            {
                try
                {
                    var guid = new Guid(dcId);
                    if(!guids.Contains(guid))
                        guids.Add(guid);
                }
                catch (FormatException e)
                {
                    log.Error("Ошибка при создании Guid'а из строки " + dcId, e);
                }
            }

            return guids.ToArray();
        }
    }
}
