/*
 * Runs the check tasks of API v2 for one docflow kind and returns them as CheckTask objects.
 * StartCheck posts a CheckInfo built from the organization, options, certificate, recipients and
 * documents to the check tasks address. GetCheckTask and GetCheckTaskByTaskLinkHref fetch an
 * existing task by id or by link. Every request goes through Invoke, which sends JSON with the API
 * key, reads the answer, attaches the response headers and turns the loose result description into
 * TCheckResultDescription. LoadContentsForCheckResult gets the content of the documents a check
 * result returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using KE.API.ApiKeyProviders;
using KE.API.ExternApiService;
using KE.API.ExternDocflowServiceV2.CheckResultDescriptions;
using KE.API.ExternDocflowServiceV2.TransportObjects;
using KE.API.Tools.Http;
using KE.API.Tools.Http.Json;
using KE.API.TransportObjects.TransportPackage;
using log4net;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Data;
using TelnoVik.LIT.KELite.Tools.Json;

namespace KE.API.ExternDocflowServiceV2
{
    /// <summary>
    /// Checks documents before sending through the check tasks of API v2: a task is started with the documents
    /// (uploaded through the document provider), then read again by id or by its self link until it has a final
    /// state. The description of the result is read into TCheckResultDescription.
    /// </summary>
    public class ExternDocflowApiV2Checker<TCheckResultDescription> : IExternDocflowApiV2Checker
        where TCheckResultDescription : ICheckResultDescription
    {
        public ExternDocflowApiV2Checker(IApiKeyProvider apiKeyProvider, DocflowServiceDescription serviceDescription, IHttpConnectorBase httpConnector, IDocumentProvider documentProvider,
            IHttpDownloadService downloadService, JsonSerializerWrapper jsonSerializer, ICheckTaskResponseHeadersExtractor responseHeadersExtractor, ILog log)
        {
            this.apiKeyProvider = apiKeyProvider;
            this.serviceDescription = serviceDescription;
            this.httpConnector = httpConnector;
            this.documentProvider = documentProvider;
            this.downloadService = downloadService;
            this.jsonSerializer = jsonSerializer;
            this.responseHeadersExtractor = responseHeadersExtractor;
            this.log = log;
        }

        public CheckTask GetCheckTask(string checkTaskId)
        {
            // The id goes into the {task_id} placeholder of the check task template, and the
            // filled address is then read like any task link.
            var href = Template.Fill(serviceDescription.CheckTaskUriTemplate)
                               .With("task_id", checkTaskId)
                               .Result;
            return GetCheckTaskByTaskLinkHref(href);
        }

        public CheckTask StartCheck(Guid portalUserId, AUO auo, IEnumerable<ExternPackageDocument> documents, CertificateInfo certificateInfo, CheckWarrantOption checkWarrantOption,
            CheckPatchOption checkPatchOption, string recipient, string finalrecipient, string docflowType)
        {
            log.Info($"Запуск проверки (type:{docflowType}, abon:{auo.Abonent}, user:{auo.User}, org:{auo.Org})");
            // Documents are enumerated once, right here, each through the document provider; an
            // error there is raised before Invoke and is not wrapped.
            var checkInfo = new CheckInfo
                {
                    DocflowType = docflowType,
                    PortalUserId = portalUserId,
                    AbonentId = auo.Abonent,
                    UserId = auo.User,
                    OrganizationId = auo.Org,
                    Options = new CheckOptions {Warrant = checkWarrantOption, Patch = checkPatchOption},
                    Certificate = certificateInfo,
                    Description = new CheckDescription {Recipient = recipient, FinalRecipient = finalrecipient},
                    Documents = documents.Select(documentProvider.GetDocument).ToList()
                };
            // A start is a POST of the serialized CheckInfo to the check tasks address, while
            // reading a task is a GET with no body.
            return Invoke(serviceDescription.CheckTasksUri, HttpVerb.Post.Name, jsonSerializer.Serialize(checkInfo), "Ошибка при запуске проверки документов");
        }

        public CheckTask GetCheckTaskByTaskLinkHref(string taskLinkHref)
        {
            if (string.IsNullOrEmpty(taskLinkHref))
                throw new ArgumentException("Не задана ссылка на задачу проверки", nameof(taskLinkHref));
            // The href must be absolute: new Uri rejects a relative one with UriFormatException,
            // which is raised before Invoke and so is not wrapped.
            return Invoke(new Uri(taskLinkHref), HttpVerb.Get.Name, null, "Ошибка при получении задачи проверки документов");
        }

        public Dictionary<CheckDocument, IDataWithSize> LoadContentsForCheckResult(DocflowCheckResult docflowCheckResult)
        {
            var contents = new Dictionary<CheckDocument, IDataWithSize>();
            // A null result gives an empty dictionary.
            foreach (var document in docflowCheckResult?.Documents ?? new List<CheckDocument>())
            {
                // Inline base64 data wins over a link; a document with neither gets no entry, and
                // a repeated key overwrites the earlier content.
                if (document.ContentData != null)
                    contents[document] = new MemoryData(Convert.FromBase64String(document.ContentData));
                else if (!string.IsNullOrEmpty(document.ContentLink?.HRef))
                    contents[document] = downloadService.DownloadContent(document.ContentLink.HRef);
            }
            return contents;
        }

        private CheckTask Invoke(Uri uri, string webMethod, byte[] body, string errorMessage)
        {
            HttpResult result;
            CheckTask task;
            try
            {
                // A new invoker is made per request; the JSON params add the API key header when
                // the provider uses one.
                result = new HttpConnectorInvoker(httpConnector, uri).Invoke(new JsonExternApiHttpRequestParams(apiKeyProvider, null, null, webMethod), body);
                task = jsonSerializer.Deserialize<CheckTask>(result.Data);
            }
            catch (Exception e)
            {
                // Transport and parse errors both get the message chosen by the calling method.
                throw new ExternApiException(errorMessage, e);
            }
            // Code after the try, including the typed description read and ValidateState, is not
            // wrapped, so its exceptions reach the caller as they are.
            task.ResponseHeaders = responseHeadersExtractor.ExtractFrom(result);
            if (task.Result?.Description != null)
                task.Result.TDescription = jsonSerializer.Deserialize<TCheckResultDescription>(jsonSerializer.SerializeToString(task.Result.Description));
            task.ValidateState(false);
            return task;
        }

        private readonly IApiKeyProvider apiKeyProvider;
        private readonly DocflowServiceDescription serviceDescription;
        private readonly IHttpConnectorBase httpConnector;
        private readonly IDocumentProvider documentProvider;
        private readonly IHttpDownloadService downloadService;
        private readonly JsonSerializerWrapper jsonSerializer;
        private readonly ICheckTaskResponseHeadersExtractor responseHeadersExtractor;
        private readonly ILog log;
    }
}
