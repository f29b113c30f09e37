/*
 * Delegate for command-link events, receiving the holder that raised it and its arguments.
 */
namespace TelnoVik.LIT.ReportsSender.Gui.CommandListBox
{
    public delegate void CommandLinkEventHandler(ICommandHolderWithAction sender, CommandLinkEventArgs commandLinkEventArgs);
}
