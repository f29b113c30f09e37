using System;
using System.Collections.Generic;
using TelnoVik.LIT.ReportsSender.AddReports.CommandHolder;

namespace TelnoVik.LIT.ReportsSender.Gui.CommandListBox
{
    /// <summary>
    /// A link shown under a list entry: its caption, the action it stands for and the data the
    /// action needs.
    /// </summary>
    public class CommandLinkData
    {
        public CommandLinkData([NotNull] string text, AddDocumentLinkDataAction tag, [CanBeNull] IDictionary<CommandListDataParameter, string> parameters)
        {
            Text = text ?? throw new ArgumentNullException(nameof(text));
            Tag = tag;
            this.parameters = parameters == null
                                  ? new Dictionary<CommandListDataParameter, string>()
                                  : new Dictionary<CommandListDataParameter, string>(parameters);
        }

        [NotNull]
        public string Text { get; }

        public AddDocumentLinkDataAction Tag { get; }

        /// <summary>
        /// Null when the parameter is absent or was stored as null.
        /// </summary>
        [CanBeNull]
        public string FindParameter(CommandListDataParameter parameter)
        {
            parameters.TryGetValue(parameter, out var value);
            return value;
        }

        private readonly Dictionary<CommandListDataParameter, string> parameters;
    }
}
