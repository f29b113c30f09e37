/*
 * Returns the current representation and raises Rebuilded with no arguments.
 */
using System;

namespace TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations
{
    public interface IGUIRepresentationProvider
    {
        event Action Rebuilded;

        IDocumentGuiRepresentation GetRepresentation();
    }
}
