/*
 * A command holder exposes an image, title, description and status text, and raises OnChanged with
 * itself as the argument.
 */
using System;
using System.Drawing;

namespace TelnoVik.LIT.ReportsSender.Gui.CommandListBox
{
    public interface ICommandHolder : IToolTipProvider
    {
        event Action<ICommandHolder> OnChanged;

        Image Image { get; }
        string Title { get; }
        string Description { get; }
        string StatusText { get; }
    }

    /// <summary>
    /// Adds an ActionLink; CommandLinkEventHandler takes this type as its sender.
    /// </summary>
    public interface ICommandHolderWithAction : ICommandHolder, IToolTipProvider
    {
        CommandLinkData ActionLink { get; }
    }
}
