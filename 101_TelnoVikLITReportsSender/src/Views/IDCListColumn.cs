using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting;

namespace TelnoVik.LIT.ReportsSender.Views
{
    /// <summary>A column of the docflow list: its key, header, the text of a docflow and how docflows sort by it.</summary>
    public interface IDCListColumn : IColumn<IDCViewDescriptor>
    {
    }
}
