namespace TelnoVik.LIT.ReportsSender.AddReports.ExceptionHandlers
{
    /// <summary>Handles the failures of adding a tax report.</summary>
    public interface IAddFnsReportDocumentExceptionHandler : IAddDocumentExceptionHandler
    {
    }

    /// <summary>Handles the failures of adding a pension fund report.</summary>
    public interface IAddPfrReportDocumentExceptionHandler : IAddDocumentExceptionHandler
    {
    }
}

namespace TelnoVik.LIT.ReportsSender.AddReports.ExceptionHandlers.Fns
{
    /// <summary>Handles the warning that a tax report's organization is not among the account's: finds or adds it.</summary>
    public interface IFnsOrganizationMissingWarningHandler : IFnsAddDocumentExceptionsHandler
    {
    }
}

namespace TelnoVik.LIT.ReportsSender.AddReports.ExceptionHandlers.Pfr
{
    /// <summary>Handles the warning that a pension fund report's organization is not among the account's: finds or adds it.</summary>
    public interface IPfrAddDocumentWarningHandler : IPfrAddDocumentExceptionsHandler
    {
    }

    /// <summary>Handles the errors of adding a pension fund report that leave nothing to mend.</summary>
    public interface IPfrAddDocumentErrorHandler : IPfrAddDocumentExceptionsHandler
    {
    }
}
