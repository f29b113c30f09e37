/*
 * Sends Fns534 report docflows through API v1, sends their transactions and reads both back. The
 * constructor takes the docflows address and the two transaction link templates from the service
 * description once. The invoker built from that address is shared by sending a docflow, reading it
 * by organization and id, and reading one transaction. Each send is handed to a fresh
 * ExternApiDocflowSender; the lookup and transaction methods delegate to
 * ExternApiDocflowServiceBase with this service's templates and placeholder names.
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
    public class ExternApiFns534ReportService : ExternApiDocflowServiceBase, IExternApiFns534ReportService
    {
        public ExternApiFns534ReportService(IApiKeyProvider apiKeyProvider, IHttpConnectorBase httpConnector, ExternApiV1Fns534ReportServiceDescription serviceDescription, IExternApiUploadService uploadService, ILog log)
            : base(apiKeyProvider, httpConnector, uploadService, log)
        {
            // Only the docflows address becomes an invoker; the two transaction links are kept as
            // raw templates for the transaction methods below.
            var docflowsUri = serviceDescription.GetUri("docflows", false);
            transactionHrefTemplate = serviceDescription.GetLinkHref("transaction", true);
            transactionsHrefTemplate = serviceDescription.GetLinkHref("transactions", true);
            fns534ReportDocflowInvoker = new HttpConnectorInvoker(httpConnector, docflowsUri);
        }

        public ExternFns534ReportDocflow SendDocflow(Guid portalUserId, AUO auo, ExternPackage package, ExternReportDescription reportDescription, string signCertificateThumb, IEnumerable<string> adminCertificateThumbprints, IEnumerable<string> groupCertificatesThumbprints)
        {
            log.Info(string.Format("Создание документооборота (id:{0})", package.DcId));
            // A new sender is built for every call and bound to the shared docflows invoker and
            // the upload service.
            var docflowSender = new ExternApiDocflowSender<ExternReportDescription>(apiKeyProvider, fns534ReportDocflowInvoker, uploadService, log);
            try
            {
                // Null goes where the Fss4 service passes the organization's certificate; here
                // only certificate thumbprints are passed: the signing one plus the admin and
                // group lists.
                return new ExternFns534ReportDocflow(docflowSender.Send(portalUserId, auo, package, reportDescription, null, signCertificateThumb, adminCertificateThumbprints, groupCertificatesThumbprints));
            }
            catch (Exception ex)
            {
                // Upload and API errors are rethrown with their own type; any other failure is
                // wrapped in ExternApiException with the original as inner exception.
                if (ex is UploadContentException || ex is ExternApiException)
                    throw;
                throw new ExternApiException("Ошибка при отправке отчета ФНС", ex);
            }
        }

        public ExternFns534ReportDocflow GetDocflow(AUO auo, Guid dcId)
        {
            // Looks the docflow up under the docflows address by organization and docflow id; the
            // overload below needs only the link.
            return GetDocflow<ExternFns534ReportDocflow>(auo, dcId, fns534ReportDocflowInvoker);
        }

        public ExternFns534ReportDocflow GetDocflow(Link docflowLink)
        {
            return GetDocflow<ExternFns534ReportDocflow>(docflowLink);
        }

        public ExternTransactionInfo SendTransaction(AUO auo, Guid dcId, ExternTransaction transaction)
        {
            // Both SendTransaction overloads go to the plural transactions template and name
            // {docflow-key} as its placeholder.
            return SendTransaction(auo, dcId, transaction, transactionsHrefTemplate, "{docflow-key}");
        }

        public ExternTransactionInfo SendTransaction(AUO auo, Guid dcId, ExternPackage sendPackage)
        {
            return SendTransaction(auo, dcId, sendPackage, transactionsHrefTemplate, "{docflow-key}");
        }

        public ExternTransaction GetDocflowTransaction(AUO auo, Guid dcId, Guid transactionId)
        {
            // Reading one transaction uses the singular template, which carries both {docflow-key}
            // and {transaction-id}, and unlike sending it also passes the docflows invoker.
            return GetDocflowTransaction(auo, dcId, transactionId, transactionHrefTemplate, "{docflow-key}", "{transaction-id}", fns534ReportDocflowInvoker);
        }

        /// <summary>
        /// Bound to the docflows address read in the constructor and shared by sending and reading.
        /// </summary>
        private readonly IHttpConnectorInvoker fns534ReportDocflowInvoker;
        private readonly string transactionHrefTemplate;
        private readonly string transactionsHrefTemplate;
    }
}
