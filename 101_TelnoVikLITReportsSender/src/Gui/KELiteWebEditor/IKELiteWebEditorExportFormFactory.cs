/*
 * Creates a never-null KELiteWebEditorExportForm for one non-null IDC.
 */
using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.ReportsSender.Gui.KELiteWebEditor
{
    public interface IKELiteWebEditorExportFormFactory
    {
        [NotNull]
        KELiteWebEditorExportForm Create([NotNull] IDC dc);
    }
}
