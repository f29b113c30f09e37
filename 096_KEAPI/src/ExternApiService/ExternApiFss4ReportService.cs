/*
 * Sends Fss4 report docflows through API v1, sends their transactions and reads both back. The
 * constructor reads the docflows address and the transaction link templates from the description
 * once. The invoker built from that address is then shared by sending a docflow, reading it by
 * organization and id, and reading one transaction. Sending uses a new ExternApiDocflowSender per
 * call; lookups and transactions are passed to ExternApiDocflowServiceBase together with this
 * service's templates and placeholder names.
 */
using System;
using System.Collections.Generic;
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
    /// <summary>
    /// Docflow service of API v1 made the same way as ExternApiStatReportService: the docflows URI and the
    /// transaction templates are read once from the description passed in.
    /// </summary>
    public class ExternApiFss4ReportService : ExternApiDocflowServiceBase, IExternApiFss4ReportService
    {
        public ExternApiFss4ReportService(IApiKeyProvider apiKeyProvider, IHttpConnectorBase httpConnector, ExternApiV1Fss4ServiceDescription serviceDescription, IExternApiUploadService uploadService, ILog log)
            : base(apiKeyProvider, httpConnector, uploadService, log)
        {
            // The docflows address is turned into an invoker; the transaction links stay templates
            // for the transaction methods.
            var docflowsUri = serviceDescription.GetUri("docflows", false);
            transactionHrefTemplate = serviceDescription.GetLinkHref("transaction", true);
            transactionsHrefTemplate = serviceDescription.GetLinkHref("transactions", true);
            fss4ReportDocflowInvoker = new HttpConnectorInvoker(httpConnector, docflowsUri);
        }

        public ExternFss4ReportDocflow SendDocflow(Guid portalUserId, AUO auo, ExternPackage package, ExternFss4ReportDescription reportDescription, byte[] organizationFssCertificate, string thumbprint)
        {
            log.Info(string.Format("Создание документооборота (id:{0})", package.DcId));
            // Each call gets its own sender over the shared docflows invoker and the upload
            // service.
            var docflowSender = new ExternApiDocflowSender<ExternFss4ReportDescription>(apiKeyProvider, fss4ReportDocflowInvoker, uploadService, log);
            try
            {
                // The organization's certificate bytes and one thumbprint are passed on, and null
                // goes in place of the admin and group thumbprint lists that the Fns534 service
                // fills.
                return new ExternFss4ReportDocflow(docflowSender.Send(portalUserId, auo, package, reportDescription, organizationFssCertificate, thumbprint, null, null));
            }
            catch (Exception ex)
            {
                // Upload and API errors keep their type; anything else becomes ExternApiException
                // with the original error inside.
                if (ex is UploadContentException || ex is ExternApiException)
                    throw;
                throw new ExternApiException("Ошибка при отправке отчета ФСС", ex);
            }
        }

        public ExternFss4ReportDocflow GetDocflow(AUO auo, Guid dcId)
        {
            // Finds the docflow under the docflows address by organization and docflow id; the
            // link overload needs nothing else.
            return GetDocflow<ExternFss4ReportDocflow>(auo, dcId, fss4ReportDocflowInvoker);
        }

        public ExternFss4ReportDocflow GetDocflow(Link docflowLink)
        {
            return GetDocflow<ExternFss4ReportDocflow>(docflowLink);
        }

        public ExternTransactionInfo SendTransaction(AUO auo, Guid dcId, ExternTransaction transaction)
        {
            // Both overloads use the plural transactions template, with {docflow-key} as its
            // placeholder.
            return SendTransaction(auo, dcId, transaction, transactionsHrefTemplate, "{docflow-key}");
        }

        public ExternTransactionInfo SendTransaction(AUO auo, Guid dcId, ExternPackage sendPackage)
        {
            return SendTransaction(auo, dcId, sendPackage, transactionsHrefTemplate, "{docflow-key}");
        }

        public ExternTransaction GetDocflowTransaction(AUO auo, Guid dcId, Guid transactionId)
        {
            // The singular template carries {docflow-key} and {transaction-id}; this call, unlike
            // sending, also gets the docflows invoker.
            return GetDocflowTransaction(auo, dcId, transactionId, transactionHrefTemplate, "{docflow-key}", "{transaction-id}", fss4ReportDocflowInvoker);
        }

        /// <summary>
        /// Bound to the docflows address and used both for sending and for reading.
        /// </summary>
        private readonly IHttpConnectorInvoker fss4ReportDocflowInvoker;
        private readonly string transactionHrefTemplate;
        private readonly string transactionsHrefTemplate;
    }
}
