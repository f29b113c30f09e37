/*
 * Passes the clicked link to CommandLinkClicked handlers; a null link is refused, so handlers can
 * read LinkData without checking.
 */
using System;

namespace TelnoVik.LIT.ReportsSender.Gui.CommandListBox
{
    public class CommandLinkEventArgs : EventArgs
    {
        public CommandLinkEventArgs([NotNull] CommandLinkData linkData)
        {
            LinkData = linkData ?? throw new ArgumentNullException(nameof(linkData));
        }

        /// <summary>
        /// The link the user clicked.
        /// </summary>
        [NotNull]
        public CommandLinkData LinkData { get; }
    }
}
