/*
 * Acts as the entry point for the second version of the external docflow API and builds every
 * client object on first use. Most objects are created once per instance and cached, including the
 * service descriptions. The exception is the uri map behind the upload service's requests, which
 * is rebuilt on each read. Service descriptions are chained. The root description is fetched from
 * the configured root uri, its "docflows-v2" link gives the docflow description, and each
 * authority's description is derived from that by a relation name. Its "contents" link feeds the
 * upload service, which in turn backs the document and signature providers. The docflow and
 * transaction builders share those same providers.
 */
using System;
using KE.API.ApiKeyProviders;
using KE.API.ExternApiService;
using KE.API.ExternDocflowServiceV2.CheckResultDescriptions;
using KE.API.ExternDocflowServiceV2.DocflowDescriptions;
using KE.API.ExternDocflowServiceV2.TransportObjects;
using KE.API.Tools.Http;
using KE.API.Tools.Http.Json;
using TelnoVik.LIT.KELite.Tools.Extensions;
using TelnoVik.LIT.KELite.Tools.Json;
using log4net;


namespace KE.API.ExternDocflowServiceV2
{
    public class ExternDocflowsApiV2Service : IExternDocflowsApiV2Service
    {
        /// <summary>
        /// The constructor only stores dependencies and creates the serializer and retriever. No
        /// description is fetched until a property that needs one is first read.
        /// </summary>
        public ExternDocflowsApiV2Service(IApiKeyProvider apiKey, Uri rootApiUri, IHttpConnectorBase httpConnectorBase, ICheckTaskResponseHeadersExtractor responseHeadersExtractor, ILog log)
        {
            this.apiKey = apiKey;
            this.rootApiUri = rootApiUri;
            this.httpConnectorBase = httpConnectorBase;
            this.responseHeadersExtractor = responseHeadersExtractor;
            this.log = log;
            // All objects built here get this one serializer, so they all serialize and
            // deserialize with the same API v2 settings.
            jsonSerializer = new JsonSerializerWrapper(ApiV2JsonSerializerSettingsProvider.Settings);
            // The retriever uses the same connector and serializer as the other clients when it
            // loads the root and docflow descriptions.
            serviceDescriptionRetriever = new JsonServiceDescriptionRetriever(httpConnectorBase, jsonSerializer);
        }

        /// <summary>
        /// Each checker property follows the same pattern. The first read builds a checker for one
        /// result-description type over one authority's service description, and later reads return
        /// the cached instance. If building throws, for example while a description is fetched, the
        /// field stays null and the next read tries again.
        /// </summary>
        public IExternDocflowApiV2Checker Fns534ReportDocflowChecker
        {
            get
            {
                return fns534ReportDocflowChecker ??
                       (fns534ReportDocflowChecker = new ExternDocflowApiV2Checker<Fns534ReportCheckResultDescription>(apiKey, FnsServiceDescription, httpConnectorBase, DocumentProvider, DownloadService, jsonSerializer, responseHeadersExtractor, log));
            }
        }

        /// <summary>
        /// This checker shares IonServiceDescription with FnsIonReportServiceApi, so whichever is
        /// read first loads it for both.
        /// </summary>
        public IExternDocflowApiV2Checker Fns534IonDocflowChecker
        {
            get
            {
                return fns534IonDocflowChecker ??
                       (fns534IonDocflowChecker = new ExternDocflowApiV2Checker<Fns534IonCheckResultDescription>(apiKey, IonServiceDescription, httpConnectorBase, DocumentProvider, DownloadService, jsonSerializer, responseHeadersExtractor, log));
            }
        }

        public IExternDocflowApiV2Checker FssReportDocflowChecker
        {
            get
            {
                return fssReportDocflowChecker ??
                       (fssReportDocflowChecker = new ExternDocflowApiV2Checker<Fss4ReportCheckResultDescription>(apiKey, FssServiceDescription, httpConnectorBase, DocumentProvider, DownloadService, jsonSerializer, responseHeadersExtractor, log));
            }
        }

        public IExternDocflowApiV2Checker StatReportDocflowChecker
        {
            get
            {
                return statReportDocflowChecker ??
                       (statReportDocflowChecker = new ExternDocflowApiV2Checker<StatReportCheckResultDescription>(apiKey, StatServiceDescription, httpConnectorBase, DocumentProvider, DownloadService, jsonSerializer, responseHeadersExtractor, log));
            }
        }

        /// <summary>
        /// The submission checker and the submission service API both use the description built
        /// from the Fns534Submission relation.
        /// </summary>
        public IExternDocflowApiV2Checker Fns534SubmissionDocflowChecker
        {
            get
            {
                return fns534SubmissionDocflowChecker ??
                       (fns534SubmissionDocflowChecker = new ExternDocflowApiV2Checker<Fns534SubmissionCheckResultDescription>(apiKey, Fns534SubmissionServiceDescription, httpConnectorBase, DocumentProvider, DownloadService, jsonSerializer, responseHeadersExtractor, log));
            }
        }

        /// <summary>
        /// Each docflow service property builds an ApiDocflowService for one description type on
        /// first read. They all share one docflow builder, one transaction builder and one
        /// serializer. The first read can trigger loading the root, docflow and authority
        /// descriptions, plus the upload service, because the shared builders depend on them.
        /// </summary>
        public IApiDocflowService<Fns534ReportDocflowDescription> Fns534ReportServiceApi
        {
            get
            {
                return fns534ReportServiceApi ??
                       (fns534ReportServiceApi = new ApiDocflowService<Fns534ReportDocflowDescription>(apiKey, FnsServiceDescription, httpConnectorBase, DocflowBuilder, TransactionBuilder, jsonSerializer, log));
            }
        }

        public IApiDocflowService<StatReportDocflowDescription> StatReportServiceApi
        {
            get
            {
                return statReportServiceApi ??
                       (statReportServiceApi = new ApiDocflowService<StatReportDocflowDescription>(apiKey, StatServiceDescription, httpConnectorBase, DocflowBuilder, TransactionBuilder, jsonSerializer, log));
            }
        }

        public IApiDocflowService<FnsIonReportDocflowDescription> FnsIonReportServiceApi
        {
            get
            {
                return fnsIonReportServiceApi ??
                       (fnsIonReportServiceApi = new ApiDocflowService<FnsIonReportDocflowDescription>(apiKey, IonServiceDescription, httpConnectorBase, DocflowBuilder, TransactionBuilder, jsonSerializer, log));
            }
        }

        public IApiDocflowService<Fss4ReportDocflowDescription> Fss4ReportServiceApi
        {
            get
            {
                return fss4ReportServiceApi ??
                       (fss4ReportServiceApi = new ApiDocflowService<Fss4ReportDocflowDescription>(apiKey, FssServiceDescription, httpConnectorBase, DocflowBuilder, TransactionBuilder, jsonSerializer, log));
            }
        }

        public IApiDocflowService<PfrReportDocflowDescription> PfrReportServiceApi
        {
            get
            {
                return pfrReportServiceApi ??
                       (pfrReportServiceApi = new ApiDocflowService<PfrReportDocflowDescription>(apiKey, PfrServiceDescription, httpConnectorBase, DocflowBuilder, TransactionBuilder, jsonSerializer, log));
            }
        }

        public IApiDocflowService<SfrReportDocflowDescription> SfrReportServiceApi
        {
            get
            {
                return sfrReportServiceApi ??
                       (sfrReportServiceApi = new ApiDocflowService<SfrReportDocflowDescription>(apiKey, SfrServiceDescription, httpConnectorBase, DocflowBuilder, TransactionBuilder, jsonSerializer, log));
            }
        }

        public IApiDocflowService<Fns534SubmissionDocflowDescription> Fns534SubmissionServiceApi
        {
            get
            {
                return fns534SubmissionServiceApi ??
                       (fns534SubmissionServiceApi = new ApiDocflowService<Fns534SubmissionDocflowDescription>(apiKey, Fns534SubmissionServiceDescription, httpConnectorBase, DocflowBuilder, TransactionBuilder, jsonSerializer, log));
            }
        }

        /// <summary>
        /// The load service needs no service description, so reading it triggers no description
        /// fetch.
        /// </summary>
        public IExternApiLoadService LoadService
        {
            get
            {
                return loadService ?? (loadService = new ExternApiLoadService(apiKey, httpConnectorBase, log));
            }
        }

        /// <summary>
        /// Reading this property loads the root description only when the upload service is first
        /// built. Later reads reuse the cached service and its content uri.
        /// </summary>
        public IExternApiUploadService UploadService
        {
            get
            {
                // This factory is recreated on every read, even when the cached service is
                // returned. The HTTP upload service calls it with an api key provider to get the
                // parameters for each request.
                Func<IApiKeyProvider, IHttpRequestParams> httpRequestProvider = apiKeyProvider =>
                    new ExternApiHttpRequestParamsBase(apiKeyProvider);

                return uploadService ??
                       (uploadService = new ExternApiUploadService(new HttpUploadService(httpConnectorBase, apiKey, RootServiceDescription.ContentUri, httpRequestProvider, log), log));
            }
        }

        /// <summary>
        /// The download service is handed to every checker, so the checkers share a single
        /// instance.
        /// </summary>
        public IHttpDownloadService DownloadService
        {
            get
            {
                return downloadService ??
                       (downloadService = new HttpDownloadService(httpConnectorBase, apiKey, log));
            }
        }

        /// <summary>
        /// Resolved through the root description's "docflows-v2" link. Reading it first therefore
        /// forces the root description to be loaded.
        /// </summary>
        private JsonServiceDescription ApiV2ServiceDescription
        {
            get { return apiV2ServiceDescription ?? (apiV2ServiceDescription = serviceDescriptionRetriever.Get<JsonServiceDescription>(RootServiceDescription.DocflowUri)); }
        }

        /// <summary>
        /// The authority descriptions differ only in the relation name passed in. Each is derived
        /// from the one shared API v2 description and cached on its own.
        /// </summary>
        private DocflowServiceDescription FnsServiceDescription
        {
            get { return fnsServiceDescription ?? (fnsServiceDescription = new DocflowServiceDescription(DocflowRels.Fns, ApiV2ServiceDescription)); }
        }
        private DocflowServiceDescription IonServiceDescription
        {
            get { return ionServiceDescription ?? (ionServiceDescription = new DocflowServiceDescription(DocflowRels.Ion, ApiV2ServiceDescription)); }
        }
        private DocflowServiceDescription PfrServiceDescription
        {
            get { return pfrServiceDescription ?? (pfrServiceDescription = new DocflowServiceDescription(DocflowRels.Pfr, ApiV2ServiceDescription)); }
        }
        private DocflowServiceDescription SfrServiceDescription
        {
            get { return sfrServiceDescription ?? (sfrServiceDescription = new DocflowServiceDescription(DocflowRels.Sfr, ApiV2ServiceDescription)); }
        }

        private DocflowServiceDescription FssServiceDescription
        {
            get { return fssServiceDescription ?? (fssServiceDescription = new DocflowServiceDescription(DocflowRels.Fss, ApiV2ServiceDescription)); }
        }
        private DocflowServiceDescription StatServiceDescription
        {
            get { return statServiceDescription ?? (statServiceDescription = new DocflowServiceDescription(DocflowRels.Stat, ApiV2ServiceDescription)); }
        }
        private DocflowServiceDescription Fns534SubmissionServiceDescription
        {
            get { return fns534SubmissionServiceDescription ?? (fns534SubmissionServiceDescription = new DocflowServiceDescription(DocflowRels.Fns534Submission, ApiV2ServiceDescription)); }
        }

        /// <summary>
        /// Fetched once from the root uri given to the constructor. ContentUri, used for uploads,
        /// and DocflowUri, used for docflow descriptions, are both read from it.
        /// </summary>
        private RootServiceDescription RootServiceDescription
        {
            get { return rootServiceDescription ?? (rootServiceDescription = new RootServiceDescription(serviceDescriptionRetriever.Get<JsonServiceDescription>(rootApiUri))); }
        }
        /// <summary>
        /// Signatures are turned into uploaded content through the same upload service as
        /// documents.
        /// </summary>
        private IExternSignatureProvider SignatureProvider
        {
            get { return signatureProvider ?? (signatureProvider = new UploadedExternSignatureProvider(new ExternPackageSignatureUploader(UploadService))); }
        }

        /// <summary>
        /// The document provider is shared by the docflow builder and the transaction builder, so
        /// both upload documents through one uploader.
        /// </summary>
        private IDocumentProvider DocumentProvider
        {
            get { return documentProvider ?? (documentProvider = new UploadedDocumentProvider(new ExternPackageDocumentUploader(UploadService))); }
        }

        /// <summary>
        /// Both builders receive the same provider instances, so documents and signatures are
        /// uploaded the same way for docflows and for transactions.
        /// </summary>
        private IDocflowBuilder DocflowBuilder
        {
            get { return docflowBuilder ?? (docflowBuilder = new DocflowBuilder(DocumentProvider, SignatureProvider, log)); }
        }
        private ITransactionBuilder TransactionBuilder
        {
            get { return transactionBuilder ?? (transactionBuilder = new TransactionBuilder(DocumentProvider, SignatureProvider, log)); }
        }

        /// <summary>
        /// These fields start null and are filled by their matching properties on first read; code
        /// here reaches them only through those properties.
        /// </summary>
        private IExternApiUploadService uploadService;
        private IExternApiLoadService loadService;
        private IHttpDownloadService downloadService;
        private IDocumentProvider documentProvider;
        private IExternSignatureProvider signatureProvider;
        private RootServiceDescription rootServiceDescription;
        private JsonServiceDescription apiV2ServiceDescription;
        private DocflowServiceDescription fnsServiceDescription;
        private DocflowServiceDescription ionServiceDescription;
        private DocflowServiceDescription fssServiceDescription;
        private DocflowServiceDescription statServiceDescription;
        private DocflowServiceDescription pfrServiceDescription;
        private DocflowServiceDescription sfrServiceDescription;
        private DocflowServiceDescription fns534SubmissionServiceDescription;
        private IExternDocflowApiV2Checker fns534ReportDocflowChecker;
        private IExternDocflowApiV2Checker fns534IonDocflowChecker;
        private IExternDocflowApiV2Checker fssReportDocflowChecker;
        private IExternDocflowApiV2Checker statReportDocflowChecker;
        private IExternDocflowApiV2Checker fns534SubmissionDocflowChecker;
        private IApiDocflowService<Fns534ReportDocflowDescription> fns534ReportServiceApi;
        private IApiDocflowService<FnsIonReportDocflowDescription> fnsIonReportServiceApi;
        private IApiDocflowService<StatReportDocflowDescription> statReportServiceApi;
        private IApiDocflowService<Fss4ReportDocflowDescription> fss4ReportServiceApi;
        private IApiDocflowService<PfrReportDocflowDescription> pfrReportServiceApi;
        private IApiDocflowService<SfrReportDocflowDescription> sfrReportServiceApi;
        private IApiDocflowService<Fns534SubmissionDocflowDescription> fns534SubmissionServiceApi;
        private IDocflowBuilder docflowBuilder;
        private ITransactionBuilder transactionBuilder;
        /// <summary>
        /// These fields are set once in the constructor and then shared by every object the
        /// properties build.
        /// </summary>
        private readonly IApiKeyProvider apiKey;
        private readonly Uri rootApiUri;
        private readonly IHttpConnectorBase httpConnectorBase;
        private readonly ICheckTaskResponseHeadersExtractor responseHeadersExtractor;
        private readonly JsonServiceDescriptionRetriever serviceDescriptionRetriever;
        private readonly JsonSerializerWrapper jsonSerializer;
        private readonly ILog log;
    }
}
