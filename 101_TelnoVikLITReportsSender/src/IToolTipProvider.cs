/*
 * Supplies tooltip text for an item, or null when there is none.
 */
using JetBrains.Annotations;

namespace TelnoVik.LIT.ReportsSender
{
    public interface IToolTipProvider
    {
        [CanBeNull]
        string GetToolTipText();
    }
}
