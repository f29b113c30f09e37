/*
 * Extends IUIFilter with control placement at a given width, control removal, two text
 * descriptions and an IsEqualToSelected flag.
 */
namespace TelnoVik.LIT.ReportsSender.Views.Search.Advanced
{
    internal interface IAdvancedUIFilter : IUIFilter
    {
        void PlaceControls(int width);
        void RemoveControls();
        string GetFilterDescription();
        string GetColumnFriendlyName();
        bool IsEqualToSelected { get; }
    }
}
