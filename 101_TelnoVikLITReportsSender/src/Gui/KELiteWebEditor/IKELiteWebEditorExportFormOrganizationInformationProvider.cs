/*
 * Produces organization text for the export form, one method for IFns534ReportDC and one for
 * IStatReportDC; inputs and results are marked never null.
 */
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.StatReport;

namespace TelnoVik.LIT.ReportsSender.Gui.KELiteWebEditor
{
    public interface IKELiteWebEditorExportFormOrganizationInformationProvider
    {
        [NotNull]
        string GetFnsOrganizationInformation([NotNull] IFns534ReportDC dc);

        [NotNull]
        string GetStatOrganizationInformation([NotNull] IStatReportDC dc);
    }
}
