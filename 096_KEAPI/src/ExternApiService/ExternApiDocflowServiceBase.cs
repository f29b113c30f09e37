/*
 * Provides the API v1 docflow calls that derived services share: fetching a docflow or a
 * transaction by link or by key, and sending transactions. ExternApiDocflowSender, which creates
 * docflows, sits alongside. Derived services keep their own invokers and href templates and pass
 * them in. Each address is made by putting the docflow key, and the transaction id where needed,
 * into a template. Each request is XML and carries the API key provider, and the reply is
 * deserialized into the requested type. Failures while fetching are wrapped in ExternApiException,
 * with the cause as the inner exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using KE.API.ApiKeyProviders;
using KE.API.Tools.Http;
using KE.API.Tools.Http.Xml;
using KE.API.TransportObjects;
using KE.API.TransportObjects.Docflows;
using KE.API.TransportObjects.TransportPackage;
using log4net;
using TelnoVik.LIT.KELite.Tools.Extensions;

namespace KE.API.ExternApiService
{
    /// <summary>
    /// What the docflow services of API v1 share: reading docflows and transactions and sending transactions.
    /// A docflow is addressed by its key abonent-user-organization-docflow (each id as 32 hex digits).
    /// </summary>
    public abstract class ExternApiDocflowServiceBase
    {
        /// <summary>
        /// apiKeyProvider, httpConnector and log must not be null. uploadService is not checked and
        /// is only handed on to the transaction senders this class creates.
        /// </summary>
        protected ExternApiDocflowServiceBase(IApiKeyProvider apiKeyProvider, IHttpConnectorBase httpConnector, IExternApiUploadService uploadService, ILog log)
        {
            this.apiKeyProvider = apiKeyProvider ?? throw new ArgumentNullException(nameof(apiKeyProvider));
            this.httpConnector = httpConnector ?? throw new ArgumentNullException(nameof(httpConnector));
            this.uploadService = uploadService;
            this.log = log ?? throw new ArgumentNullException(nameof(log));
        }

        public ExternTransaction GetDocflowTransaction(Link transactionLink)
        {
            // A null link or an empty href is rejected before anything is logged or requested.
            if (transactionLink == null || string.IsNullOrEmpty(transactionLink.HRef))
                throw new ArgumentException("В ссылке на транзакцию не задан 'href'");
            log.Info("Получение транзакции: " + transactionLink.HRef);
            try
            {
                // The href is taken as an absolute address. new Uri throws on a relative or
                // malformed one, and that exception is wrapped by the catch below too.
                var invoker = new HttpConnectorInvoker(httpConnector, new Uri(transactionLink.HRef));
                var result = invoker.Invoke(new XmlExternApiHttpRequestParams(apiKeyProvider));
                return new ExternTransactionSerializer(log).DeSerialize(result.Data, "Сервер вернул некорректное содержимое транзакции");
            }
            catch (Exception e)
            {
                // Every failure, even an ExternApiException from a lower layer, is wrapped again,
                // so callers get an ExternApiException with the cause inside.
                throw new ExternApiException("Ошибка при получении транзакции документооборота", e);
            }
        }

        protected T GetDocflow<T>(AUO auo, Guid dcId, IHttpConnectorInvoker docflowsInvoker)
        {
            log.Info($"Получение документооборота (id:{dcId}, abon:{auo.Abonent}, user:{auo.User}, org:{auo.Org})");
            try
            {
                // The invoker's root is the docflows address, and the docflow key is the one entry
                // of the request's string array; the other two arguments are null.
                var result = docflowsInvoker.Invoke(new XmlExternApiHttpRequestParams(apiKeyProvider, new[] {GetDocflowKey(auo, dcId)}, null, null));
                return new ExternDocflowSerializer<T>(log).DeSerialize(result.Data, "Сервер вернул некорректное содержимое документооборота");
            }
            catch (Exception e)
            {
                throw new ExternApiException("Ошибка при получении документооборота", e);
            }
        }

        /// <summary>
        /// This overload makes the same request and deserialization as the key-based one, but takes
        /// the whole address from the link.
        /// </summary>
        protected T GetDocflow<T>(Link docflowLink)
        {
            if (docflowLink == null || string.IsNullOrEmpty(docflowLink.HRef))
                throw new ArgumentException("В ссылке на документооборот не задан 'href'");
            log.Info("Получение документооборота: " + docflowLink.HRef);
            try
            {
                var invoker = new HttpConnectorInvoker(httpConnector, new Uri(docflowLink.HRef));
                var result = invoker.Invoke(new XmlExternApiHttpRequestParams(apiKeyProvider));
                return new ExternDocflowSerializer<T>(log).DeSerialize(result.Data, "Сервер вернул некорректное содержимое документооборота");
            }
            catch (Exception e)
            {
                throw new ExternApiException("Ошибка при получении документооборота", e);
            }
        }

        /// <summary>
        /// The transaction's address is the template with the docflow key and the transaction id put in,
        /// taken relative to the docflows address.
        /// </summary>
        protected ExternTransaction GetDocflowTransaction(AUO auo, Guid dcId, Guid transactionId, string transactionHrefTemplate, string docflowKeyPlaceholder, string transactionIdPlaceholder, IHttpConnectorInvoker docflowsInvoker)
        {
            // With the template "docflows/{docflow-key}/transactions/{transaction-id}", key K and
            // id T, the result is "docflows/K/transactions/T".
            var href = transactionHrefTemplate.Replace(docflowKeyPlaceholder, GetDocflowKey(auo, dcId))
                                              .Replace(transactionIdPlaceholder, transactionId.ToNumericString());
            // new Uri(root, href) resolves the href by the usual URI rules. An absolute href
            // replaces the root, and with a relative one a root without a trailing slash loses its
            // last segment.
            return GetDocflowTransaction(new Link {HRef = new Uri(docflowsInvoker.RootUri, href).ToString()});
        }

        protected ExternTransactionInfo SendTransaction(AUO auo, Guid dcId, ExternTransaction transaction, string transactionsHrefTemplate, string docflowKeyPlaceholder)
        {
            log.Info($"Отправка транзакции (type:{transaction.Type}, dcId:{dcId})");
            // A new sender is created on each call, bound to the transactions address of this one
            // docflow.
            return CreateTransactionSender(auo, dcId, transactionsHrefTemplate, docflowKeyPlaceholder).Send(transaction);
        }

        protected ExternTransactionInfo SendTransaction(AUO auo, Guid dcId, ExternPackage sendPackage, string transactionsHrefTemplate, string docflowKeyPlaceholder)
        {
            log.Info($"Отправка транзакции (type:{sendPackage.TransactionName}, dcId:{dcId})");
            return CreateTransactionSender(auo, dcId, transactionsHrefTemplate, docflowKeyPlaceholder).Send(auo, dcId, sendPackage);
        }

        protected static string GetDocflowKey(AUO auo, Guid dcId)
        {
            // The order is abonent, user, organization, then docflow, joined by '-'; each part is
            // the Guid's ToNumericString form.
            return auo.Abonent.ToNumericString() + "-" + auo.User.ToNumericString() + "-" + auo.Org.ToNumericString() + "-" + dcId.ToNumericString();
        }

        private IExternApiTransactionSender CreateTransactionSender(AUO auo, Guid dcId, string transactionsHrefTemplate, string docflowKeyPlaceholder)
        {
            // Only the docflow key is put in, and no root is applied, so the template must already
            // give an absolute address.
            var href = transactionsHrefTemplate.Replace(docflowKeyPlaceholder, GetDocflowKey(auo, dcId));
            return new ExternApiTransactionSender(apiKeyProvider, new HttpConnectorInvoker(httpConnector, new Uri(href)), uploadService, log);
        }

        /// <summary>
        /// Shared with derived services, which build their own invokers and senders from these.
        /// </summary>
        protected readonly IApiKeyProvider apiKeyProvider;
        protected readonly IHttpConnectorBase httpConnector;
        protected readonly IExternApiUploadService uploadService;
        protected readonly ILog log;
    }

    /// <summary>
    /// Creates a docflow of API v1: uploads the package's documents and signatures, then posts the docflow with them.
    /// </summary>
    public class ExternApiDocflowSender<T> : IExternApiDocflowSender<T>
    {
        /// <summary>
        /// Unlike the base service, this constructor null-checks none of its arguments.
        /// </summary>
        public ExternApiDocflowSender(IApiKeyProvider apiKeyProvider, IHttpConnectorInvoker docflowsInvoker, IExternApiUploadService uploadService, ILog log)
        {
            this.apiKeyProvider = apiKeyProvider;
            this.docflowsInvoker = docflowsInvoker;
            this.uploadService = uploadService;
            this.log = log;
        }

        public ExternDocflow<T> Send(Guid portalUserId, AUO auo, ExternPackage package, T description, byte[] signatureCertificateRawData, string signatureCertificateThumbprint, IEnumerable<string> adminCertificatesThumbprints = null, IEnumerable<string> groupCertificatesThumbprints = null)
        {
            // The documents are uploaded while this object is built, so if an upload throws, no
            // docflow is posted.
            var docflow = new ExternDocflowCreate<T>
                {
                    Id = new ExternUuid(package.DcId),
                    Type = package.DCType,
                    Abonent = new ExternUuidInAttribute(auo.Abonent),
                    User = new ExternUuidInAttribute(auo.User),
                    Organization = new ExternUuidInAttribute(auo.Org),
                    PortalUserId = new ExternUuid(portalUserId),
                    Description = description,
                    Documents = uploadService.UploadDocuments(package).ToArray()
                };
            // CertificateInfo is set when either the thumbprint or the raw data is given, so one
            // of the two may be null inside it.
            if (signatureCertificateThumbprint != null || signatureCertificateRawData != null)
                docflow.CertificateInfo = new CertificateInfo(signatureCertificateThumbprint, signatureCertificateRawData);
            // Null thumbprint lists count as empty, and admin certificates come before group ones:
            // two admin thumbprints and one group thumbprint give three entries in that order.
            docflow.AdditionalCertificates =
                (adminCertificatesThumbprints ?? new string[0]).Select(t => new AdditionalCertificateInfo(t, CertificateTypesV1.Admin))
                .Concat((groupCertificatesThumbprints ?? new string[0]).Select(t => new AdditionalCertificateInfo(t, CertificateTypesV1.UserGroup)))
                .ToArray();

            var data = new ExternDocflowSerializer<ExternDocflowCreate<T>>(log).Serialize(docflow);
            // Send wraps no exceptions itself; callers such as ExternApiFns534IonService do that.
            var result = docflowsInvoker.Invoke(new XmlExternApiHttpRequestParams(apiKeyProvider), data);
            // The reply is read as ExternDocflow<T>, which is a different type from the
            // ExternDocflowCreate<T> that was sent.
            return new ExternDocflowSerializer<ExternDocflow<T>>(log).DeSerialize(result.Data, "Сервер вернул некорректное содержимое созданного документооборота");
        }

        private readonly IApiKeyProvider apiKeyProvider;
        private readonly IHttpConnectorInvoker docflowsInvoker;
        private readonly IExternApiUploadService uploadService;
        private readonly ILog log;
    }
}
