/*
 * Parses "name:value" arguments into a NameValueCollection, splitting at the first colon only so
 * values may contain colons: "file:C:\a.txt" gives name "file" and value "C:\a.txt".
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace TelnoVik.LIT.ReportsSender.StartCommands
{
    public class CommandsHelper : ICommandsHelper
    {
        public NameValueCollection GetCommandsInfo(string[] args)
        {
            return GetCommandsInfo(args, true);
        }

        /// <summary>
        /// With ignoresEmptyValues, "name" and "name:" are dropped; without it they are added with
        /// an empty value. A repeated name is appended to, not replaced.
        /// </summary>
        public NameValueCollection GetCommandsInfo(string[] args, bool ignoresEmptyValues)
        {
            var commands = new NameValueCollection();

            foreach (var part in args)
            {
                var pair = part.Split(new[] {':'}, 2);
                if (pair.Length >= 1)
                {
                    var isEmptyValue = (pair.Length != 2 || String.IsNullOrEmpty(pair[1]));
                    if (!ignoresEmptyValues || !isEmptyValue)
                    {
                        var commandName = pair[0];
                        var commandValue = pair.Length == 2 ? pair[1] : String.Empty;
                        commands.Add(commandName, commandValue);
                    }
                }
            }

            return commands;
        }

        public IEnumerable<string> ExtractFileNames(string commandParams)
        {
            // Splits on '|' and strips the first and last characters of an entry that starts with
            // a quote: "\"a b.txt\"|c.txt" gives "a b.txt" and "c.txt".
            return commandParams.Split('|').Select(filename => filename.StartsWith("\"") ? filename.Substring(1, filename.Length - 2) : filename);
        }
    }
}
