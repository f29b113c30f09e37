/*
 * Fetches portal news for a docflow group, abonent and user over a date range, following paged
 * responses until the server stops returning a next-part link. The public overloads default and
 * validate the end date and block size. GetNewsUri fills the group's URL template from the news
 * service description with the ids and a query of start date, end date and count. The private
 * GetNews then requests page after page, deserializing each and appending its items. Each request
 * carries API-key parameters from the shared key provider.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using KE.API.ApiKeyProviders;
using KE.API.Tools;
using KE.API.Tools.Http;
using KE.API.TransportObjects;
using KE.API.TransportObjects.ServiceDescriptionsV1;
using log4net;
using TelnoVik.LIT.KELite.Tools.Extensions;

namespace KE.API.ExternApiService
{
    public class ExternApiNewsService : IExternApiNewsService
    {
        public ExternApiNewsService(IApiKeyProvider apiKeyProvider, IHttpConnectorBase httpConnector, ExternApiV1NewsServiceDescription serviceDescription, ILog log)
        {
            this.apiKeyProvider = apiKeyProvider;
            this.httpConnector = httpConnector;
            this.serviceDescription = serviceDescription;
            this.log = log;
        }
        
        /// <summary>
        /// Получить новости портала за указанный период
        /// </summary>
        /// <remarks>
        /// Добавляет новости, последняя дата перехода статуса которых больше или равно указанной
        /// </remarks>
        public List<ExternNewsItem> GetNews(ExternDocflowGroupEnum docflowGroup, Guid abonentId, Guid userId, DateTime startDate)
        {
            // Null end date and count mean no upper date bound and a block size of
            // DefaultMaxNewsCountInResponse.
            return GetNews(docflowGroup, abonentId, userId, startDate, null, null);
        }

        /// <summary>
        /// Получить новости портала за указанный период
        /// </summary>
        /// <remarks>
        /// Добавляет новости, последняя дата перехода статуса которых больше или равно указанной
        /// </remarks>
        /// <param name="endDate">Дата конца периода. Опциональный параметр, по умолчанию провекка по времени конца не делается.</param>
        /// <param name="newsCount">Количество запрашиваемых новостей в блоке</param>
        /// <exception cref="ArgumentException">newsCount is less then 1</exception>
        /// <exception cref="ArgumentException">endDate is less then startDate</exception>
        public List<ExternNewsItem> GetNews(ExternDocflowGroupEnum docflowGroup, Guid abonentId, Guid userId, DateTime startDate, DateTime? endDate, int? newsCount)
        {
            // A missing endDate becomes DateTime.MaxValue, leaving the range open at the end;
            // equal start and end dates pass the check below.
            var newsEndDate = endDate ?? DateTime.MaxValue;
            // The count sets only the size of each page, not the total returned, since all pages
            // are followed.
            var newsCountInQuery = newsCount ?? DefaultMaxNewsCountInResponse;

            if (newsEndDate < startDate)
                throw new ArgumentException("Недопустимая дата окончания периода", "endDate");
            // Zero or negative counts are rejected; for example newsCount 0 throws
            // ArgumentException naming newsCount.
            if (newsCountInQuery <= 0)
                throw new ArgumentException("Количество запрашиваемых новостей должно быть больше 0", "newsCount");

            log.Info(string.Format("Запрос новостей (type:'{0}', start:{1}, end:{2}, blocksize:{3}, abon:{4}, user:{5} ", 
                docflowGroup, startDate.ToString("O"), newsEndDate.ToString("O"), newsCountInQuery, abonentId, userId));

            var newsUri = GetNewsUri(docflowGroup, abonentId, userId, startDate, newsEndDate, newsCountInQuery);

            return GetNews(newsUri);
        }

        /// <summary>
        /// Returns the items of every page concatenated in the order received; one failed page
        /// aborts the whole call and the pages already read are discarded.
        /// </summary>
        private List<ExternNewsItem> GetNews(Uri newsUri)
        {
            // запрашиваем новости по блочно, пока не дойдем до последнего
            List<ExternNewsItem> newsList = new List<ExternNewsItem>();
            var serializer = new ExternNewsSerializer(log);
            do
            {
                // A new invoker is built for each page because the target URI changes with every
                // next-part link.
                var invoker = new HttpConnectorInvoker(httpConnector, newsUri);
                ExternNews externNews;
                try
                {
                    // Request failures and deserialization failures alike are wrapped in
                    // ExternApiException.
                    HttpResult result = invoker.Invoke(new XmlExternApiHttpRequestParams(apiKeyProvider, null, null, null));
                    externNews = serializer.DeSerialize(result.Data, "Сервер вернул некорректное содержимое новостей");
                }
                catch (Exception ex)
                {
                    throw new ExternApiException("Ошибка при получении новостей", ex);
                }

                // найден блок новостей - запоминаем
                newsList.AddRange(externNews.Items);

                // следующий блок
                var nextLink = externNews.FindNextPartLink();
                // The next-part href replaces the URI entirely, so the following page uses the
                // server's own query rather than the original one.
                newsUri = nextLink == null ? null : new Uri(nextLink.HRef);

            } while (newsUri != null); // пока есть ссылка на следующую часть

            return newsList;
        }

        private Uri GetNewsUri(ExternDocflowGroupEnum docflowGroup, Guid abonentId, Guid userId, DateTime startDate, DateTime endDate, int newsCount)
        {
            // The part before '{?start-date,end-date,count}' becomes the base URI with both ids
            // written by ToNumericString; the query then gets both dates converted to UTC in
            // round-trip 'o' format and the count as an invariant-culture number.
            var urlTemplate = GetDocflowNewsTemplate(docflowGroup);
            // кусок шаблона без query части
            var template = new Uri(urlTemplate.Substring(0, urlTemplate.IndexOf("{?start-date,end-date,count}"))
                .Replace("{abonent-id}", abonentId.ToNumericString())
                .Replace("{user-id}", userId.ToNumericString()));

            // query часть для запроса и новостей
            var query = new NameValueCollection
                {
                    {"start-date", startDate.ToUniversalTime().ToString("o")},
                    {"end-date", endDate.ToUniversalTime().ToString("o")},
                    {"count", newsCount.ToString(CultureInfo.InvariantCulture)}
                };

            return template.AddQuery(query);
        }

        /// <summary>
        /// Validates the placeholders that GetNewsUri relies on; without the range placeholder
        /// IndexOf would return -1 and the Substring call there would throw.
        /// </summary>
        private string GetDocflowNewsTemplate(ExternDocflowGroupEnum docflowGroup)
        {
            var linkRel = GetNewsTemplateRel(docflowGroup);
            var template = serviceDescription.GetLinkHref(linkRel, true);
            if (!template.Contains("{abonent-id}") || !template.Contains("{user-id}"))
                throw new Exception("Шаблон для получения новостей не содержит параметров для задания данных абонента.");
            if (!template.Contains("{?start-date,end-date,count}"))
                throw new Exception("Шаблон для получения новостей не содержит параметров для задания диапазона.");
            return template;
        }

        /// <summary>
        /// Maps the four supported groups to the link relation that names their news template; any
        /// other group throws ArgumentException.
        /// </summary>
        private static string GetNewsTemplateRel(ExternDocflowGroupEnum docflowGroup)
        {
            switch (docflowGroup)
            {
                case ExternDocflowGroupEnum.Reports:
                    return "reports";
                case ExternDocflowGroupEnum.Ion:
                    return "ion";
                case ExternDocflowGroupEnum.Letters:
                    return "letters";
                case ExternDocflowGroupEnum.StatReports:
                    return "stat-reports";
            }
            throw new ArgumentException("Для группы документооборота '" + docflowGroup + "' сервис новостей не поддерживается", "docflowGroup");
        }

        /// <summary>
        /// Page size used when the caller passes no newsCount.
        /// </summary>
        public const int DefaultMaxNewsCountInResponse = 1000;
        
        private readonly IHttpConnectorBase httpConnector;
        private readonly ExternApiV1NewsServiceDescription serviceDescription;
        private readonly ILog log;
        private readonly IApiKeyProvider apiKeyProvider;
    }
}
