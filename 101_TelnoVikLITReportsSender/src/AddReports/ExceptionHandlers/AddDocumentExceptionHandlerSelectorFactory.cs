/*
 * Builds, on each call, the object that decides how a failed document add is handled for FNS and
 * PFR docflows. Create makes one OrganizationRetriever over the given accounts and the injected
 * saving service. Both the FNS and PFR branches wrap that same instance, so they see the same
 * accounts. Each branch gets its docflow core from the supplied KELite core, the injected wrapper
 * for its report type, and an ordered array of specific handlers. The constructor-injected
 * services are reused across calls, while the retriever, handlers and selector are new each time.
 */
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Service.Organizations.Saving;
using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;
using TelnoVik.LIT.ReportsSender.AddReports.ExceptionHandlers.Fns;
using TelnoVik.LIT.ReportsSender.AddReports.ExceptionHandlers.Pfr;
using TelnoVik.LIT.ReportsSender.AddReports.Tools;

namespace TelnoVik.LIT.ReportsSender.AddReports.ExceptionHandlers
{
    // ReSharper disable once ClassNeverInstantiated.Global
    [UsedImplicitly]
    public class AddDocumentExceptionHandlerSelectorFactory : IAddDocumentExceptionHandlerSelectorFactory
    {
        private readonly IAddFnsReportDCWrapper addFnsReportDcWrapper;
        private readonly IAddPfrReportDCWrapper addPfrReportDcWrapper;
        private readonly IOrganizationSavingService organizationSavingService;

        public AddDocumentExceptionHandlerSelectorFactory([NotNull] IAddFnsReportDCWrapper addFnsReportDcWrapper,
                                                          [NotNull] IAddPfrReportDCWrapper addPfrReportDcWrapper,
                                                          [NotNull] IOrganizationSavingService organizationSavingService)
        {
            // A null dependency fails here with an ArgumentNullException that names it, rather
            // than later inside Create.
            this.addFnsReportDcWrapper = addFnsReportDcWrapper ?? throw new System.ArgumentNullException(nameof(addFnsReportDcWrapper));
            this.addPfrReportDcWrapper = addPfrReportDcWrapper ?? throw new System.ArgumentNullException(nameof(addPfrReportDcWrapper));
            this.organizationSavingService = organizationSavingService ?? throw new System.ArgumentNullException(nameof(organizationSavingService));
        }

        /// <summary>
        /// Both branches are built on every call, so GetDCCore is asked for both the FNS and the
        /// PFR core even when only one kind of report is being added.
        /// </summary>
        public IAddDocumentExceptionHandlerSelector Create(IKELiteCore keLiteCore, IAccount[] accounts)
        {
            var organizationRetriever = new OrganizationRetriever(organizationSavingService, accounts);
            var fnsExceptionHandler = CreateFnsExceptionHandler(keLiteCore, organizationRetriever);
            var pfrExceptionHandler = CreatePfrExceptionHandler(keLiteCore, organizationRetriever);
            return new AddDocumentExceptionHandlerSelector(fnsExceptionHandler, pfrExceptionHandler);
        }

        private IAddFnsReportDocumentExceptionHandler CreateFnsExceptionHandler(IKELiteCore keLiteCore, IOrganizationRetriever organizationRetriever)
        {
            var fnsCore = keLiteCore.GetDCCore<IFnsCore>();
            return new AddFnsReportDocumentExceptionHandler(addFnsReportDcWrapper, fnsCore, CreateFnsHandlers(organizationRetriever));
        }

        private IAddPfrReportDocumentExceptionHandler CreatePfrExceptionHandler(IKELiteCore keLiteCore, IOrganizationRetriever organizationRetriever)
        {
            var pfrCore = keLiteCore.GetDCCore<PfrCore>();
            return new AddPfrReportDocumentExceptionHandler(addPfrReportDcWrapper, pfrCore, CreatePfrHandlers(organizationRetriever));
        }

        /// <summary>
        /// A single-element array: the FNS side has only the organization-missing warning handler.
        /// </summary>
        private IFnsAddDocumentExceptionsHandler[] CreateFnsHandlers(IOrganizationRetriever organizationRetriever)
        {
            var nonexistentOrganizationExceptionHandler = new FnsOrganizationMissingWarningHandler(new FnsOrganizationRetriever(organizationRetriever));

            return new IFnsAddDocumentExceptionsHandler[]
                {
                    nonexistentOrganizationExceptionHandler
                };
        }

        /// <summary>
        /// Order matters here. The PFR exception handler asks its handlers in array order and stops
        /// at the first that reports success, so the organization warning handler sees each
        /// exception before the error handler does.
        /// </summary>
        private IPfrAddDocumentExceptionsHandler[] CreatePfrHandlers(IOrganizationRetriever organizationRetriever)
        {
            var nonexistentOrganizationExceptionHandler = new PfrAddDocumentWarningHandler(new PfrOrganizationRetriever(organizationRetriever));
            var preselectionMissingExceptionHandler = new PfrAddDocumentErrorHandler();
            return new IPfrAddDocumentExceptionsHandler[]
                {
                    nonexistentOrganizationExceptionHandler,
                    preselectionMissingExceptionHandler
                };
        }
    }
}
