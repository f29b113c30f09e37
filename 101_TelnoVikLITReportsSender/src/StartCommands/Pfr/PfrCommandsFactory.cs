/*
 * Collects file names from three PFR keys and yields one add-bunches command only when at least
 * one bunch file was given.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

using TelnoVik.LIT.KELite.Core;

namespace TelnoVik.LIT.ReportsSender.StartCommands.Pfr
{
    public class PfrCommandsFactory : IPfrCommandsFactory
    {
        public PfrCommandsFactory(ICommandsHelper commandsHelper)
        {
            this.commandsHelper = commandsHelper;
        }

        /// <summary>
        /// This is an iterator, so arguments are parsed only when the result is enumerated;
        /// CommandFactory's AddRange does that at once.
        /// </summary>
        public IEnumerable<StartCommand> CreateCommands(params string[] args)
        {
            var bunchesFilenames = new List<string>();
            var pfrAttachmentsFilenames = new List<string>();
            var checkProtocolsXmlFilenames = new List<string>();
            NameValueCollection commandsInfo = commandsHelper.GetCommandsInfo(args);
            // Keys match case-insensitively. Repeated keys add to the same list, and unknown keys
            // are ignored.
            foreach (string commandName in commandsInfo.Keys)
            {
                string commandValue = commandsInfo.Get(commandName);
                if (commandName.Equals("--addPfrBunches", StringComparison.OrdinalIgnoreCase))
                    bunchesFilenames.AddRange(commandsHelper.ExtractFileNames(commandValue));
                else if (commandName.Equals("--pfrAttachments", StringComparison.OrdinalIgnoreCase))
                    pfrAttachmentsFilenames.AddRange(commandsHelper.ExtractFileNames(commandValue));
                else if (commandName.Equals("--checkXmlProtocols", StringComparison.OrdinalIgnoreCase))
                    checkProtocolsXmlFilenames.AddRange(commandsHelper.ExtractFileNames(commandValue));
            }

            // Attachments or protocols given without bunches produce no command.
            if (bunchesFilenames.Count > 0)
            {
                yield return new AddPfrBunchesCommand(bunchesFilenames, pfrAttachmentsFilenames, checkProtocolsXmlFilenames,
                                                      ErrorInfoForm.ShowException);
            }
        }

        private readonly ICommandsHelper commandsHelper;
    }
}
