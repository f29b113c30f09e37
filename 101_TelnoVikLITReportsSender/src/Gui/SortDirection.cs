/*
 * Internal sort state; None is 0 and so the default, followed by Ascending and Descending.
 */
namespace TelnoVik.LIT.ReportsSender.Gui
{
    internal enum SortDirection
    {
        None,
        Ascending,
        Descending
    }
}
