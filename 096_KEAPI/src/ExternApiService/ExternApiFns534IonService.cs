/*
 * Implements the FNS 534 ION docflow service on top of ExternApiDocflowServiceBase. The
 * constructor reads the docflows URI and two transaction href templates from the service
 * description once and keeps a single invoker for the docflows address. Each method then calls a
 * base method with that invoker, the templates and the "{docflow-key}" and "{transaction-id}"
 * placeholders. Docflows are created through ExternApiDocflowSender, with a signing thumbprint and
 * group certificates but no raw certificate data or admin certificates.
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
    public class ExternApiFns534IonService : ExternApiDocflowServiceBase, IExternApiFns534IonService
    {
        public ExternApiFns534IonService(IApiKeyProvider apiKeyProvider, IHttpConnectorBase httpConnector, ExternApiV1Fns534IonServiceDescription serviceDescription, IExternApiUploadService uploadService, ILog log)
            : base(apiKeyProvider, httpConnector, uploadService, log)
        {
            var docflowsUri = serviceDescription.GetUri("docflows", false);
            transactionHrefTemplate = serviceDescription.GetLinkHref("transaction", true);
            transactionsHrefTemplate = serviceDescription.GetLinkHref("transactions", true);
            // This one invoker serves both docflow lookups and docflow creation, and its root is
            // what relative transaction hrefs resolve against.
            fns534IonDocflowInvoker = new HttpConnectorInvoker(httpConnector, docflowsUri);
        }

        public ExternIon534Docflow SendDocflow(Guid portalUserId, AUO auo, ExternPackage package, IonDocflowDescription docflowDescription, string signatureCertificateThumbprint, IEnumerable<string> groupCertificatesThumbprints)
        {
            log.Info(string.Format("Создание документооборота (id:{0})", package.DcId));
            // A sender is made on each call over the shared docflows invoker.
            var docflowSender = new ExternApiDocflowSender<IonDocflowDescription>(apiKeyProvider, fns534IonDocflowInvoker, uploadService, log);
            try
            {
                // Raw certificate data and admin thumbprints are passed as null; the sender treats
                // a null admin list as empty and builds CertificateInfo from the thumbprint alone.
                return new ExternIon534Docflow(docflowSender.Send(portalUserId, auo, package, docflowDescription, null, signatureCertificateThumbprint, null, groupCertificatesThumbprints));
            }
            catch (Exception ex)
            {
                // UploadContentException derives from ExternApiException, and both are rethrown
                // with a bare throw, which keeps their stack trace. Any other exception gets the
                // ION send message.
                if (ex is UploadContentException || ex is ExternApiException)
                    throw;
                throw new ExternApiException("Ошибка при отправке запроса ИОН", ex);
            }
        }

        public ExternIon534Docflow GetDocflow(AUO auo, Guid dcId)
        {
            return GetDocflow<ExternIon534Docflow>(auo, dcId, fns534IonDocflowInvoker);
        }

        public ExternIon534Docflow GetDocflow(Link docflowLink)
        {
            return GetDocflow<ExternIon534Docflow>(docflowLink);
        }

        public ExternTransactionInfo SendTransaction(AUO auo, Guid dcId, ExternTransaction transaction)
        {
            // Every template of this service uses the same "{docflow-key}" placeholder.
            return SendTransaction(auo, dcId, transaction, transactionsHrefTemplate, "{docflow-key}");
        }

        public ExternTransactionInfo SendTransaction(AUO auo, Guid dcId, ExternPackage sendPackage)
        {
            return SendTransaction(auo, dcId, sendPackage, transactionsHrefTemplate, "{docflow-key}");
        }

        public ExternTransaction GetDocflowTransaction(AUO auo, Guid dcId, Guid transactionId)
        {
            // The transaction href from this template is resolved against the docflows invoker's
            // root.
            return GetDocflowTransaction(auo, dcId, transactionId, transactionHrefTemplate, "{docflow-key}", "{transaction-id}", fns534IonDocflowInvoker);
        }

        /// <summary>
        /// Built once in the constructor and shared by every call on this service.
        /// </summary>
        private readonly IHttpConnectorInvoker fns534IonDocflowInvoker;
        private readonly string transactionHrefTemplate;
        private readonly string transactionsHrefTemplate;
    }
}
