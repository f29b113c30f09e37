/*
 * List presentation for DC view descriptors: inherited columns, an acceptance test, status images
 * and column-specific tooltips.
 */
using System.Drawing;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting;

namespace TelnoVik.LIT.ReportsSender.Presentation
{
    public interface IDCListDCPresentation : IColumnsProvider<IDCViewDescriptor>
    {
        bool Accept(IDCViewDescriptor dc);
        [NotNull]
        Image GetImage([NotNull] DCUIStatus dCUIStatus);
        /// <summary>
        /// NotNull result, so a column with no tooltip yields an empty string.
        /// </summary>
        [NotNull]
        string GetToolTipText([NotNull] IDCViewDescriptor dc, [NotNull] ColumnHeader columnHeader);
    }
}
