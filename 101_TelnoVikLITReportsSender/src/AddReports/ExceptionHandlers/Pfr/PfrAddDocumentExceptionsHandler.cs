/*
 * The PFR counterpart of the FNS contracts. One handler deals with add failures of a PFR report DC
 * and receives the exception, a first-attempt flag and the PFR core; an organization retriever
 * works from a warning exception.
 */
using System.Windows.Forms;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.ConvertersPFR;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;

namespace TelnoVik.LIT.ReportsSender.AddReports.ExceptionHandlers.Pfr
{
    public interface IPfrAddDocumentExceptionsHandler
	{
        /// <summary>
        /// Обарботчик исключений при добавлении пфр-документа
        /// </summary>
        /// <returns>True - если всё обработано успешно</returns>
        bool Handle([NotNull] IPFRReportDC pfrReportDc, [NotNull] AddDocumentException exception, bool isFirstAttempt, [NotNull] IPfrCore pfrCore);
    }

    public interface IPfrOrganizationRetriever
    {
        bool RetrieveOrganization([NotNull] AddDocumentWarningException warningException);
    }
}
