/*
 * Parses an argument array into name-value pairs, optionally ignoring empty values, and splits a
 * command parameter string into file names.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace TelnoVik.LIT.ReportsSender.StartCommands
{
    public interface ICommandsHelper
    {
        NameValueCollection GetCommandsInfo(string[] args);

        NameValueCollection GetCommandsInfo(string[] args, bool ignoresEmptyValues);
        IEnumerable<string> ExtractFileNames(string commandParams);
    }
}
