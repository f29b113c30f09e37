/*
 * Creates print tasks and reads their state back. CreateTechnologicalDocumentPrintTask POSTs a
 * request and returns a PrintTaskDTO whose TaskId is the value GetPrintTask needs, so a task has
 * to be created before it can be queried. Both methods resolve a URI template from the service
 * description and bind the account key's string form to "accountKey". GetPrintTask also binds the
 * task id through the ToNString extension.
 */
using System;

using JetBrains.Annotations;

using KELite.Common.Tools.Extensions;

using Kontur.Api;
using Kontur.KELite.Api.Client.Accounts;
using Kontur.KELite.Api.Client.ServiceDescriptions;
using Kontur.KELite.Api.Client.V1.PrintTasks.POCOs;

using Resta.UriTemplates;

namespace Kontur.KELite.Api.Client.V1.PrintTasks
{
    public class PrintTasksClient : IPrintTasksClient
    {
        private readonly string controllerRelsPath;
        private readonly IApiClientProxy                apiClientProxy;
        private readonly IServiceDescriptionUriGetter   serviceDescriptionUriGetter;

        public PrintTasksClient([NotNull] string controllerRelsPath, [NotNull] IApiClientProxy apiClientProxy, [NotNull] IServiceDescriptionUriGetter serviceDescriptionUriGetter)
        {
            this.controllerRelsPath = controllerRelsPath ?? throw new ArgumentNullException(nameof(controllerRelsPath));
            this.apiClientProxy = apiClientProxy ?? throw new ArgumentNullException(nameof(apiClientProxy));
            this.serviceDescriptionUriGetter = serviceDescriptionUriGetter ?? throw new ArgumentNullException(nameof(serviceDescriptionUriGetter));
        }

        /// <summary>
        /// Both arguments are null-checked before any lookup or network call.
        /// </summary>
        public PrintTaskDTO CreateTechnologicalDocumentPrintTask(IAccountKey accountKey, [NotNull] TechnologicalDocumentInfoDTO technologicalDocumentInfo)
        {
            if (accountKey == null)
                throw new ArgumentNullException(nameof(accountKey));

            if (technologicalDocumentInfo == null)
                throw new ArgumentNullException(nameof(technologicalDocumentInfo));

            var uriTemplate = new UriTemplate(serviceDescriptionUriGetter.Get($"{controllerRelsPath}/post-print-task").ToString());
            var uri = uriTemplate
                .GetResolver()
                .Bind("accountKey", accountKey.ToString())
                .ResolveUri();

            // The document info is wrapped as the only filled member of PrintRequestDTO, which is
            // the POST body shape.
            var requestDTO = new PrintRequestDTO()
            {
                TechnologicalDocumentInfo = technologicalDocumentInfo
            };

            // Returns the task as the server reports it after creation, including the TaskId used
            // later for polling.
            return apiClientProxy.Post<PrintRequestDTO, PrintTaskDTO>(
                uri, requestDTO);
        }

        /// <summary>
        /// Guid.Empty is not rejected and is sent like any other id.
        /// </summary>
        public PrintTaskDTO GetPrintTask(IAccountKey accountKey, Guid taskId)
        {
            if (accountKey == null)
                throw new ArgumentNullException(nameof(accountKey));

            // The template variable is named "printTaskId", not "taskId", so a rename on either
            // side has to keep them in step.
            var uriTemplate = new UriTemplate(serviceDescriptionUriGetter.Get($"{controllerRelsPath}/get-print-task").ToString());
            var uri = uriTemplate
                .GetResolver()
                .Bind("accountKey", accountKey.ToString())
                .Bind("printTaskId", taskId.ToNString())
                .ResolveUri();

            return apiClientProxy.Get<PrintTaskDTO>(uri);
        }
    }
}
