/*
 * Creates document check tasks and reads them back. The two create methods differ only in the rel
 * they resolve. Each binds the account key into the resolved template, POSTs the request body and
 * gets back the task as the server describes it. GetCheckTask binds the account key and a task id
 * and GETs the same task type. The TaskId returned by a create call is the value GetCheckTask
 * takes to read that task again.
 */
using System;
using Resta.UriTemplates;
using JetBrains.Annotations;
using Kontur.Api;
using Kontur.KELite.Api.Client.Accounts;
using Kontur.KELite.Api.Client.ServiceDescriptions;
using Kontur.KELite.Api.Client.V1.CheckTasks.POCOs;
using KELite.Common.Tools.Extensions;

namespace Kontur.KELite.Api.Client.V1.CheckTasks
{
    public class CheckTasksClient : ICheckTasksClient
    {
        public CheckTasksClient(
            [NotNull] string controllerRelsPath,
            [NotNull] IApiClientProxy apiClientProxy,
            [NotNull] IServiceDescriptionUriGetter serviceDescriptionUriGetter)
        {
            this.controllerRelsPath = controllerRelsPath ?? throw new ArgumentNullException(nameof(controllerRelsPath));
            this.apiClientProxy = apiClientProxy ?? throw new ArgumentNullException(nameof(apiClientProxy));
            this.serviceDescriptionUriGetter = serviceDescriptionUriGetter ?? throw new ArgumentNullException(nameof(serviceDescriptionUriGetter));
        }

        public CheckTaskDTO CreateCheckTask(IAccountKey accountKey, CheckRequestDTO checkRequestDto)
        {
            if (accountKey == null)
                throw new ArgumentNullException(nameof(accountKey));
            if (checkRequestDto == null)
                throw new ArgumentNullException(nameof(checkRequestDto));

            var uri = new UriTemplate(serviceDescriptionUriGetter.Get(controllerRelsPath + "/post-check-task").ToString())
                .GetResolver()
                .Bind("accountKey", accountKey.ToString())
                .ResolveUri();

            // The proxy is given both types: it sends checkRequestDto as the body and deserializes
            // the reply as CheckTaskDTO.
            return apiClientProxy.Post<CheckRequestDTO, CheckTaskDTO>(uri, checkRequestDto);
        }

        public CheckTaskDTO CreateWarrantTask(IAccountKey accountKey, CheckRequestDTO checkRequestDto)
        {
            if (accountKey == null)
                throw new ArgumentNullException(nameof(accountKey));
            if (checkRequestDto == null)
                throw new ArgumentNullException(nameof(checkRequestDto));

            // Same steps as CreateCheckTask; only the rel name differs, so the server tells the
            // two kinds of check apart by route alone.
            var uri = new UriTemplate(serviceDescriptionUriGetter.Get(controllerRelsPath + "/post-warrant-check-task").ToString())
                .GetResolver()
                .Bind("accountKey", accountKey.ToString())
                .ResolveUri();

            return apiClientProxy.Post<CheckRequestDTO, CheckTaskDTO>(uri, checkRequestDto);
        }

        /// <summary>
        /// taskId is a Guid value and cannot be null, so only the account key is checked.
        /// </summary>
        public CheckTaskDTO GetCheckTask(IAccountKey accountKey, Guid taskId)
        {
            if (accountKey == null)
                throw new ArgumentNullException(nameof(accountKey));

            // The task id is converted with the ToNString extension before binding, the same
            // conversion AccessRightsClient uses for the organization id.
            var uri = new UriTemplate(serviceDescriptionUriGetter.Get(controllerRelsPath + "/get-check-task").ToString())
                .GetResolver()
                .Bind("accountKey", accountKey.ToString())
                .Bind("checkTaskId", taskId.ToNString())
                .ResolveUri();

            return apiClientProxy.Get<CheckTaskDTO>(uri);
        }

        private readonly string controllerRelsPath;
        private readonly IApiClientProxy apiClientProxy;
        private readonly IServiceDescriptionUriGetter serviceDescriptionUriGetter;
    }
}
