/*
 * Client for the statistical-report docflow, built on ExternApiDocflowServiceBase. The constructor
 * reads the docflows URI and the single- and multi-transaction href templates from the service
 * description. Creating and reading docflows go through one invoker bound to the docflows URI.
 * Transaction calls pass the templates to base-class helpers together with the '{docflow-key}' and
 * '{transaction-id}' placeholder names.
 */
using System;
using log4net;
using KE.API.ApiKeyProviders;
using KE.API.Tools.Http;
using KE.API.Tools.Http.Xml;
using KE.API.TransportObjects;
using KE.API.TransportObjects.DocflowDescriptions;
using KE.API.TransportObjects.Docflows;
using KE.API.TransportObjects.ServiceDescriptionsV1;
using KE.API.TransportObjects.TransportPackage;

namespace KE.API.ExternApiService
{
    public class ExternApiStatReportService : ExternApiDocflowServiceBase, IExternApiStatReportService
    {
        public ExternApiStatReportService(IApiKeyProvider apiKeyProvider, IHttpConnectorBase httpConnector, ExternApiV1StatReportServiceDescription statReportServiceDescription, IExternApiUploadService uploadService, ILog log)
            : base(apiKeyProvider, httpConnector, uploadService, log)
        {
            var description = statReportServiceDescription;
            var docflowsUri = description.GetUri("docflows", false);
            transactionHrefTemplate = description.GetLinkHref("transaction", true);
            transactionsHrefTemplate = description.GetLinkHref("transactions", true);
            // This one invoker is reused by SendDocflow, GetDocflow by id and
            // GetDocflowTransaction.
            statReportDocflowInvoker = new HttpConnectorInvoker(httpConnector, docflowsUri);
        }

        public ExternStatReportDocflow SendDocflow(Guid portalUserId, AUO auo, ExternPackage package, ExternStatReportDescription reportDescription, string signCertificateThumb)
        {
            log.Info(string.Format("Создание документооборота (id:{0})", package.DcId));
            // A new sender is made per call from this service's key provider, invoker, upload
            // service and log.
            var docflowSender = new ExternApiDocflowSender<ExternStatReportDescription>(apiKeyProvider, statReportDocflowInvoker, uploadService, log);
            try
            {
                return new ExternStatReportDocflow(docflowSender.Send(portalUserId, auo, package, reportDescription, null, signCertificateThumb, null, null));
            }
            catch (Exception ex)
            {
                // Upload and API errors pass through unchanged so callers keep their type; any
                // other exception is wrapped once in ExternApiException.
                if (ex is UploadContentException || ex is ExternApiException)
                    throw;
                throw new ExternApiException("Ошибка при отправке отчета Росстат", ex);
            }
        }

        public ExternStatReportDocflow GetDocflow(AUO auo, Guid dcId)
        {
            return GetDocflow<ExternStatReportDocflow>(auo, dcId, statReportDocflowInvoker);
        }

        public ExternStatReportDocflow GetDocflow(Link docflowLink)
        {
            return GetDocflow<ExternStatReportDocflow>(docflowLink);
        }

        public ExternTransactionInfo SendTransaction(AUO auo, Guid dcId, ExternTransaction transaction)
        {
            // Both SendTransaction overloads post to the transactions template and hand the base
            // helper '{docflow-key}' as the placeholder to fill.
            return SendTransaction(auo, dcId, transaction, transactionsHrefTemplate, "{docflow-key}");
        }

        public ExternTransactionInfo SendTransaction(AUO auo, Guid dcId, ExternPackage sendPackage)
        {
            return SendTransaction(auo, dcId, sendPackage, transactionsHrefTemplate, "{docflow-key}");
        }

        public ExternTransaction GetDocflowTransaction(AUO auo, Guid dcId, Guid transactionId)
        {
            // Reads one transaction through the single-transaction template, naming both its
            // docflow and transaction placeholders.
            return GetDocflowTransaction(auo, dcId, transactionId, transactionHrefTemplate, "{docflow-key}", "{transaction-id}", statReportDocflowInvoker);
        }

        #region Private

        private readonly IHttpConnectorInvoker statReportDocflowInvoker;
        private readonly string transactionHrefTemplate;
        private readonly string transactionsHrefTemplate;
        #endregion
    }
}
