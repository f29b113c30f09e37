/*
 * Talks to a docflow HTTP API: it creates docflows, reads them back, and sends and reads
 * transactions within a docflow. Each call builds JsonExternApiHttpRequestParams from the API key
 * provider, sends them through an HttpConnectorInvoker and deserializes the response body into a
 * Docflow or Transaction. Calls addressed by AUO and docflow id build a key with GetDocflowKey,
 * which is then either passed in the request parameters or filled into a URI template from
 * DocflowServiceDescription. Failures in the request steps come out as ExternApiException.
 */
using System;
using System.Collections.Generic;

using KE.API.ApiKeyProviders;
using KE.API.ExternApiService;
using KE.API.ExternDocflowServiceV2.DocflowDescriptions;
using KE.API.ExternDocflowServiceV2.TransportObjects;
using KE.API.Tools.Http;
using KE.API.Tools.Http.Json;
using KE.API.TransportObjects;
using KE.API.TransportObjects.TransportPackage;

using log4net;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Extensions;
using TelnoVik.LIT.KELite.Tools.Json;

namespace KE.API.ExternDocflowServiceV2
{
    public class ApiDocflowService<TDescription> : IApiDocflowService<TDescription>
        where TDescription : IDocflowDescription
    {
        /// <summary>
        /// The invoker built here is bound once to DocflowUri and shared by SendDocflow and
        /// GetDocflow(auo, dcId); every other call creates its own invoker for a URI computed per
        /// request.
        /// </summary>
        public ApiDocflowService(IApiKeyProvider apiKeyProvider, DocflowServiceDescription docflowServiceDescription, IHttpConnectorBase httpConnector, IDocflowBuilder docflowBuilder, ITransactionBuilder transactionBuilder,
            JsonSerializerWrapper jsonSerializerWrapper, ILog log)
        {
            this.apiKeyProvider = apiKeyProvider;
            this.docflowServiceDescription = docflowServiceDescription;
            this.httpConnector = httpConnector;
            this.log = log;
            this.transactionBuilder = transactionBuilder;
            this.jsonSerializerWrapper = jsonSerializerWrapper;
            this.docflowBuilder = docflowBuilder;
            httpConnectorInvoker = new HttpConnectorInvoker(httpConnector, docflowServiceDescription.DocflowUri);
        }

        public Docflow SendDocflow(AUO auo, ExternPackage package, TDescription description, byte[] signCertificate, string signCertificateThumbprint,
            IEnumerable<string> adminCertificatesThumbprints, IEnumerable<string> groupCertificatesThumbprints, Requisites docflowRequisites)
        {
            log.Info($"Создание документооборота (id:{package.DcId}, type:{package.DCType}, abon:{auo.Abonent}, user:{auo.User}, org:{auo.Org})");
            try
            {
                // The builder's result becomes the JSON request body, so whatever uploading it
                // does is finished before the docflow request is sent.
                var docflowBuildInfo = docflowBuilder.UploadDocsAndBuild(auo, package, description, signCertificate, signCertificateThumbprint, adminCertificatesThumbprints, groupCertificatesThumbprints, docflowRequisites);
                var data = jsonSerializerWrapper.Serialize(docflowBuildInfo);
                var result = httpConnectorInvoker.Invoke(new JsonExternApiHttpRequestParams(apiKeyProvider, null, null, null), data);
                return jsonSerializerWrapper.Deserialize<Docflow>(result.Data);
            }
            catch (Exception e)
            {
                // Upload failures and ExternApiException are rethrown unchanged so callers keep
                // their type; any other exception from building, serializing, sending or
                // deserializing is wrapped once with a generic send message.
                if (e is UploadContentException || e is ExternApiException)
                    throw;
                throw new ExternApiException("Ошибка при отправке документооборота.", e);
            }
        }

        public Docflow GetDocflow(AUO auo, Guid dcId)
        {
            log.Info($"Получение документооборота (id:{dcId}, abon:{auo.Abonent}, user:{auo.User}, org:{auo.Org})");
            // The key is handed to the request parameters while the invoker stays bound to
            // DocflowUri; no docflow type is given, so the Fns534Submission segment is never added
            // here.
            var requestParams = new JsonExternApiHttpRequestParams(apiKeyProvider, new[] {GetDocflowKey(auo, dcId)}, null, null);
            try
            {
                var result = httpConnectorInvoker.Invoke(requestParams, null);
                return jsonSerializerWrapper.Deserialize<Docflow>(result.Data);
            }
            catch (Exception e)
            {
                throw new ExternApiException("Ошибка при получении документооборота.", e);
            }
        }

        public Docflow GetDocflow(Link docflowLink)
        {
            // A null link or empty href is rejected before logging and outside the try, so it
            // surfaces as ArgumentException rather than ExternApiException.
            if (string.IsNullOrEmpty(docflowLink?.HRef))
                throw new ArgumentException("В ссылке на документооборот не задан 'href'");
            log.Info($"Получение документооборота: {docflowLink.HRef}");
            try
            {
                // The link's own href is the target; a malformed href throws from the Uri
                // constructor inside the try and is wrapped like a request error.
                var invoker = new HttpConnectorInvoker(httpConnector, new Uri(docflowLink.HRef));
                var result = invoker.Invoke(new JsonExternApiHttpRequestParams(apiKeyProvider, null, null, null), null);
                return jsonSerializerWrapper.Deserialize<Docflow>(result.Data);
            }
            catch (Exception e)
            {
                throw new ExternApiException("Ошибка при получении документооборота.", e);
            }
        }

        public Transaction SendTransaction(AUO auo, Guid dcId, ExternPackage sendPackage)
        {
            // The transaction id is generated on this side, logged and written into the body, so
            // it is known before the server answers.
            var id = Guid.NewGuid();

            log.Info($"Создание транзакции (id:{id}, type:{sendPackage.TransactionName}, dcId:{dcId}, abon:{auo.Abonent}, user:{auo.User}, org:{auo.Org})");
            // The package's DCType adds the extra key segment for Fns534Submission; the key and
            // Uri are built outside the try, so their errors are not wrapped.
            var docflowKey = GetDocflowKey(auo, dcId, sendPackage.DCType);
            var url = Template.Fill(docflowServiceDescription.TransactionsUriTemplate)
                              .With("docflow_key", docflowKey)
                              .Result;
            var invoker = new HttpConnectorInvoker(httpConnector, new Uri(url));
            try
            {
                var transaction = transactionBuilder.CreateTransaction(id, auo, dcId, sendPackage.TransactionName, sendPackage);
                var data = jsonSerializerWrapper.Serialize(transaction);
                var result = invoker.Invoke(new JsonExternApiHttpRequestParams(apiKeyProvider, null, null, null), data);
                return jsonSerializerWrapper.Deserialize<Transaction>(result.Data);
            }
            catch (Exception exception)
            {
                throw new ExternApiException("Ошибка при отправке транзакции", exception);
            }
        }

        public Transaction GetTransaction(AUO auo, Guid dcId, Guid transactionId, ExternDocFlowEnum? dcType = null)
        {
            log.Info($"Получение транзакции (id:{transactionId}, dcId:{dcId}, abon:{auo.Abonent}, user:{auo.User}, org:{auo.Org})");
            // For Fns534Submission docflows dcType must be given; without it the key, and so the
            // URI, differ from those used when sending.
            var docflowKey = GetDocflowKey(auo, dcId, dcType);
            var transactionUri = Template.Fill(docflowServiceDescription.TransactionUriTemplate)
                                         .With("docflow_key", docflowKey)
                                         .With("transaction_id", transactionId.ToNumericString())
                                         .Result;
            return GetTransaction(new Link {HRef = transactionUri});
        }

        public Transaction GetTransaction(Link transactionLink)
        {
            if (string.IsNullOrEmpty(transactionLink.HRef))
                throw new ArgumentException("В ссылке на транзакцию не задан 'href'");
            log.Info($"Получение транзакции: {transactionLink.HRef}");
            try
            {
                var invoker = new HttpConnectorInvoker(httpConnector, new Uri(transactionLink.HRef));
                var result = invoker.Invoke(new JsonExternApiHttpRequestParams(apiKeyProvider, null, null, null), null);
                return jsonSerializerWrapper.Deserialize<Transaction>(result.Data);
            }
            catch (Exception e)
            {
                throw new ExternApiException("Ошибка при получении транзакции документооборота", e);
            }
        }

        /// <summary>
        /// Joins the numeric strings of abonent, user, organization and docflow id with hyphens.
        /// With numeric strings A, U, O, D and F for the fixed id, a plain docflow gives A-U-O-D
        /// and an Fns534Submission docflow gives A-U-O-F-D.
        /// </summary>
        protected static string GetDocflowKey(AUO auo, Guid dcId, ExternDocFlowEnum? docflowType = null)
        {
            var fakeDcIdPartString = docflowType == ExternDocFlowEnum.Fns534Submission ? fakeOriginDcId.ToNumericString() + "-" : string.Empty;
            return auo.Abonent.ToNumericString() + "-" + auo.User.ToNumericString() + "-" + auo.Org.ToNumericString() + "-" + fakeDcIdPartString + dcId.ToNumericString();
        }

        /// <summary>
        /// Fixed id used only as the extra key segment for Fns534Submission docflows.
        /// </summary>
        private static readonly Guid fakeOriginDcId = Guid.Parse("aaaaaaaa-aaaa-aaaa-aaaa-aaaaaaaaaaaa");
        protected readonly ILog log;
        protected readonly IApiKeyProvider apiKeyProvider;

        private readonly DocflowServiceDescription docflowServiceDescription;
        private readonly IHttpConnectorBase httpConnector;
        private readonly JsonSerializerWrapper jsonSerializerWrapper;
        private readonly IDocflowBuilder docflowBuilder;

        private readonly ITransactionBuilder transactionBuilder;
        private readonly IHttpConnectorInvoker httpConnectorInvoker;
    }
}
