/*
 * Contracts for FNS add failures. One handler receives the DC, the add exception, a first-attempt
 * flag and the FNS core; a retriever tries to obtain the organization behind a warning exception.
 */
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;

namespace TelnoVik.LIT.ReportsSender.AddReports.ExceptionHandlers.Fns
{
    public interface IFnsAddDocumentExceptionsHandler
	{
		/// <summary>
		/// Обарботчик исключений при добавлении фнс-документа
		/// </summary>
		/// <returns>True - если всё обработано успешно</returns>
		bool Handle([NotNull] IFns534ReportDC dc, [NotNull] AddDocumentException exception, bool isFirstAttempt, [NotNull] IFnsCore fnsCore);
	}

    public interface IFnsOrganizationRetriever
    {
        bool RetrieveOrganization([NotNull] AddDocumentWarningException warningException);
    }
}
