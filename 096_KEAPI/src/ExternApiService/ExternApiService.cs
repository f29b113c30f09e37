/*
 * Serves as the entry point to the API: from a root service description it takes the upload and
 * API v1 URIs, then hands out services for each docflow kind, created on first access. Each
 * docflow property reads the API v1 description, looks up the URI for its relation, downloads that
 * service's own description and caches the built service in a field, so later reads make no
 * requests. The four report services share one lazily built upload service, and GetDocflowService
 * picks among them by docflow type. Only the content-loading service is built in the constructor.
 */
using System;
using log4net;

using KE.API.ApiKeyProviders;
using KE.API.Tools;
using KE.API.Tools.Http;
using KE.API.Tools.Http.Xml;
using KE.API.TransportObjects;
using KE.API.TransportObjects.ServiceDescriptionsV1;


namespace KE.API.ExternApiService
{
    public class ExternApiService : IExternApiService
    {
        public ExternApiService(IApiKeyProvider apiKeyProvider, IHttpConnectorBase httpConnector, ExternApiServiceDescription description, ILog log)
        {
            this.apiKeyProvider = apiKeyProvider;
            this.httpConnector = httpConnector;
            this.log = log;
            // Both URIs are read once here; afterwards the properties rely only on these values
            // and the API v1 description.
            uploadUri = description.GetUri(ExternApiServiceDescription.LinkRelations.UploadStorage, false);
            apiV1Uri = description.GetUri(ExternApiServiceDescription.LinkRelations.APIv1, false);
            // One request-parameter object is shared by every description download below.
            httpRequestParams = new XmlExternApiHttpRequestParams(apiKeyProvider);
            xmlServiceDescriptionRetriever = new XmlServiceDescriptionRetriever(httpConnector);

            // The load service needs no service description, so it is the one service created up
            // front.
            LoadContentService = new ExternApiLoadService(apiKeyProvider, httpConnector, log);
        }

        /// <summary>
        /// Интерфейс для работы с документооборотом для отчетности в ФНС
        /// </summary>
        public IExternApiFns534ReportService Fns534ReportService
        {
            get
            {
                // The field is set only after construction succeeds, so if building throws it
                // stays null and the next read tries again.
                if (fns534ReportService != null)
                    return fns534ReportService;

                // Reading ApiV1ServiceDescription may itself trigger the first download of the API
                // v1 description before this lookup.
                var uri = ApiV1ServiceDescription.GetUri("fns-report534", false);
                var fns534ReportServiceDescription = xmlServiceDescriptionRetriever.Get<ExternApiV1Fns534ReportServiceDescription>(uri, httpRequestParams);

                return fns534ReportService = new ExternApiFns534ReportService(apiKeyProvider, httpConnector, fns534ReportServiceDescription, UploadContentService, log);
            }
        }

        /// <summary>
        /// Интерфейс для работы с документооборотом по ИОН
        /// </summary>
        public IExternApiFns534IonService Fns534IonService
        {
            get
            {
                if (fns534IonService != null)
                    return fns534IonService;

                var uri = ApiV1ServiceDescription.GetUri("fns-ion534", false);
                var fns534IonServiceDescription = xmlServiceDescriptionRetriever.Get<ExternApiV1Fns534IonServiceDescription>(uri, httpRequestParams);

                return fns534IonService = new ExternApiFns534IonService(apiKeyProvider, httpConnector, fns534IonServiceDescription, UploadContentService, log);
            }
        }

        /// <summary>
        /// Интерфейс для работы с документооборотом ФСС
        /// </summary>
        public IExternApiFss4ReportService Fss4ReportService
        {
            get
            {
                if (fss4ReportService != null)
                    return fss4ReportService;

                var uri = ApiV1ServiceDescription.GetUri("fss-4", false);
                var fss4ReportServiceDescription = xmlServiceDescriptionRetriever.Get<ExternApiV1Fss4ServiceDescription>(uri, httpRequestParams);

                return fss4ReportService = new ExternApiFss4ReportService(apiKeyProvider, httpConnector, fss4ReportServiceDescription, UploadContentService, log);
            }
        }

        /// <summary>
        /// Интерфес для работы с документооборотом статистической отчетности Росстат
        /// </summary>
        public IExternApiStatReportService StatReportService
        {
            get
            {
                if (statReportService != null)
                    return statReportService;

                var uri = ApiV1ServiceDescription.GetUri("stat-report", false);
                var statReportDescription = xmlServiceDescriptionRetriever.Get<ExternApiV1StatReportServiceDescription>(uri, httpRequestParams);

                return statReportService = new ExternApiStatReportService(apiKeyProvider, httpConnector, statReportDescription, UploadContentService, log);
            }
        }

        /// <summary>
        /// Сервис для работы с новостями портала
        /// </summary>
        public IExternApiNewsService NewsService
        {
            get
            {
                if (newsService != null)
                    return newsService;

                // The news service is the only lazily built service that does not receive the
                // upload service.
                var uri = ApiV1ServiceDescription.GetUri("news", false);
                var newsServiceDescription = xmlServiceDescriptionRetriever.Get<ExternApiV1NewsServiceDescription>(uri, httpRequestParams);

                return newsService = new ExternApiNewsService(apiKeyProvider, httpConnector, newsServiceDescription, log);
            }
        }

        /// <summary>
        /// Сервис для загрузки содержимого документов
        /// </summary>
        public IExternApiLoadService LoadContentService { get; }

        /// <summary>
        /// Интерфейс для работы с документооборотом
        /// </summary>
        public IExternApiDocflowService GetDocflowService(ExternDocFlowEnum docFlow)
        {
            // Maps a docflow type to its service, creating it on first request; any other type
            // throws NotImplementedException.
            switch (docFlow)
            {
                case ExternDocFlowEnum.FnsReport534:
                    return Fns534ReportService;
                case ExternDocFlowEnum.FnsIon534:
                    return Fns534IonService;
                case ExternDocFlowEnum.Fss4Report:
                    return Fss4ReportService;
                case ExternDocFlowEnum.StatReport:
                    return StatReportService;
                default:
                    throw new NotImplementedException(string.Format("DcType {0} is not supported in KE.API yet.", docFlow));
            }
        }

        /// <summary>
        /// Сервис для загрузки контента
        /// </summary>
        public ExternApiUploadService UploadContentService
            => contentService ?? (
                    contentService = new ExternApiUploadService(
                        new HttpUploadService(
                            httpConnector,
                            apiKeyProvider,
                            uploadUri,
                        (keyProvider) => new XmlExternApiHttpRequestParams(keyProvider), // создаем объект с параметрами запроса
                    log),
                    log)
                );


        /// <summary>
        /// Downloaded on first read with the shared request parameters and kept for the lifetime of
        /// this object; every docflow and news property goes through it.
        /// </summary>
        private ExternApiV1ServiceDescription ApiV1ServiceDescription
            => apiV1ServiceDescription ?? (apiV1ServiceDescription = xmlServiceDescriptionRetriever
                         .Get<ExternApiV1ServiceDescription>(apiV1Uri, httpRequestParams));

        /// <summary>
        /// Cache fields for the lazily created services; each stays null until its property first
        /// completes.
        /// </summary>
        private IExternApiStatReportService statReportService;
        private IExternApiFss4ReportService fss4ReportService;
        private IExternApiFns534IonService fns534IonService;
        private IExternApiFns534ReportService fns534ReportService;
        private IExternApiNewsService newsService;
        private ExternApiV1ServiceDescription apiV1ServiceDescription;
        private readonly XmlExternApiHttpRequestParams httpRequestParams;
        /// <summary>
        /// Backing field for UploadContentService, shared by the four report services once created.
        /// </summary>
        private ExternApiUploadService contentService;
        private readonly IApiKeyProvider apiKeyProvider;
        private readonly IHttpConnectorBase httpConnector;
        private readonly XmlServiceDescriptionRetriever xmlServiceDescriptionRetriever;
        private readonly ILog log;
        private readonly Uri uploadUri;
        private readonly Uri apiV1Uri;

        private const string SessionIdParam = "sid"; 
    }
}
