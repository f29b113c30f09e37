/*
 * Client for a print service over HTTP: CreateTask posts a JSON print request to the service URI
 * and GetTask reads a task by id from a URI under it. Both go through SendRequest, which creates
 * an invoker for the target URI, and GetResult, which turns a missing, empty or non-2xx response
 * into ApplicationException and otherwise deserializes the body.
 */
using System;
using System.Text;
using KE.API.ApiKeyProviders;
using KE.API.ExternApiService;
using KE.API.FSprinterV3.TransportObjects;
using KE.API.Tools.Http;
using KE.API.Tools.Http.Json;
using log4net;
using TelnoVik.LIT.KELite.Tools.Data;
using TelnoVik.LIT.KELite.Tools.Json;

using HttpConnectorInvoker = KE.API.Tools.Http.HttpConnectorInvoker;
using IHttpRequestParams = KE.API.Tools.Http.IHttpRequestParams;

namespace KE.API.FSPrinterV3
{
    public class FSPrinterClientV3 : IFSPrinterClientV3
    {
        public FSPrinterClientV3(IApiKeyProvider apiKeyProvider, IHttpConnectorBase httpConnector, Uri printServiceUri, IJsonSerializerWrapper jsonSerializerWrapper, ILog log)
        {
            if (apiKeyProvider == null)
                throw new ArgumentNullException("apiKeyProvider");
            if (httpConnector == null)
                throw new ArgumentNullException("httpConnector");
            if (printServiceUri == null)
                throw new ArgumentNullException("printServiceUri");
            if (jsonSerializerWrapper == null)
                throw new ArgumentNullException("jsonSerializerWrapper");
            if (log == null)
                throw new ArgumentNullException("log");
            this.httpConnector = httpConnector;
            this.jsonSerializerWrapper = jsonSerializerWrapper;
            this.printServiceUri = printServiceUri;
            this.log = log;
            // GET and POST parameters are built once from the key provider and reused for every
            // call; the provider itself is not kept.
            getHttpRequestParams = new JsonExternApiHttpRequestParams(apiKeyProvider, null, null, "GET");
            postHttpRequestParams = new JsonExternApiHttpRequestParams(apiKeyProvider, null, null, "POST");
        }

        public PrintTask CreateTask(PrintRequest printRequest)
        {
            if (printRequest == null)
                throw new ArgumentNullException("printRequest");
            // Fuf must be set, since this log line reads Fuf.DriveUri before anything is sent; a
            // null Attachments array is logged as 0.
            log.Info(string.Format("CreatePrintTask. ResultType = '{0}, FufDriveUri = '{1}', AttachmentsCount = '{2}'", printRequest.ResultType, printRequest.Fuf.DriveUri, (printRequest.Attachments?.Length ?? 0)));
            var requestData = jsonSerializerWrapper.Serialize(printRequest);
            var task = SendRequest<PrintTask>(printServiceUri, postHttpRequestParams, requestData);
            log.Info(string.Format("CreatePrintTask. TaskCreated. Taskid = '{0}', Status = '{1}'", task.TaskId, task.Status));
            return task;
        }

        public PrintTask GetTask(Guid taskId)
        {
            log.Info(string.Format("GetPrintTask. Taskid = '{0}'", taskId));
            // The id is resolved against printServiceUri by standard Uri rules: a base ending in
            // tasks/ gives tasks/{id}, but a base ending in tasks without the slash has that
            // segment replaced by the id.
            return SendRequest<PrintTask>(new Uri(printServiceUri, string.Format("{0}", taskId)), getHttpRequestParams);
        }

        private TResult SendRequest<TResult>(Uri uri, IHttpRequestParams requestParams, byte[] data = null)
        {
            var invoker = new HttpConnectorInvoker(httpConnector, uri);
            var httpResult = invoker.Invoke(requestParams, data);
            return GetResult<TResult>(httpResult);
        }

        private T GetResult<T>(HttpResult httpResult)
        {
            if (httpResult == null)
                throw new ApplicationException("Ошибка соединения при печати.");
            // Checks run in order: null result, then empty body, then status outside 200 to 299
            // with the body decoded as UTF-8. A 204 with no content reports empty content; a 404
            // with a body reports its status.
            if (httpResult.ContentLength == 0 || httpResult.Data == null)
                throw new ApplicationException("Ошибка при печати. Контент ответа пуст.");
            if (httpResult.ResponseStatusCode < 200 || httpResult.ResponseStatusCode >= 300)
            {
                throw new ApplicationException($"Ошибка при заказе печатной формы для документа. statusCode = '{httpResult.ResponseStatusCode}' content = '{Encoding.UTF8.GetString(httpResult.Data.ReadAllBytes())}'");
            }
            return jsonSerializerWrapper.Deserialize<T>(httpResult.Data);
        }

        private readonly IHttpConnectorBase httpConnector;
        private readonly IJsonSerializerWrapper jsonSerializerWrapper;
        private readonly Uri printServiceUri;
        private readonly ILog log;
        private readonly ExternApiHttpRequestParamsBase getHttpRequestParams;
        private readonly ExternApiHttpRequestParamsBase postHttpRequestParams;

    }
}
