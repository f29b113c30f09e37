/*
 * Fetches the web-editor timeout settings with one GET. It looks up the endpoint URI in the
 * service description under "<prefix>/get-timeouts" and deserialises the response into a
 * KELiteWebEditorTimeoutsDTO.
 */
using System;

using JetBrains.Annotations;

using Kontur.KELite.Api.Client.ServiceDescriptions;
using Kontur.KELite.Api.Client.V1.KELiteWebEditorTimeouts.POCOs;

namespace Kontur.KELite.Api.Client.V1.KELiteWebEditorTimeouts
{
    public class KELiteWebEditorTimeoutsClient : IKELiteWebEditorTimeoutsClient
    {
        private readonly string controllerRelsPath;
        private readonly IApiClientProxy apiClientProxy;
        private readonly IServiceDescriptionUriGetter serviceDescriptionUriGetter;

        public KELiteWebEditorTimeoutsClient([NotNull] string controllerRelsPath, [NotNull] IApiClientProxy apiClientProxy, [NotNull] IServiceDescriptionUriGetter serviceDescriptionUriGetter)
        {
            // Null arguments fail here at construction rather than later on the first request.
            this.controllerRelsPath = controllerRelsPath ?? throw new ArgumentNullException(nameof(controllerRelsPath));
            this.apiClientProxy = apiClientProxy ?? throw new ArgumentNullException(nameof(apiClientProxy));
            this.serviceDescriptionUriGetter = serviceDescriptionUriGetter ?? throw new ArgumentNullException(nameof(serviceDescriptionUriGetter));
        }

        public KELiteWebEditorTimeoutsDTO Get()
        {
            // The looked-up URI is used as is, with no template binding, because this endpoint
            // takes no parameters.
            var getGetTimeoutsUri = serviceDescriptionUriGetter.Get($"{controllerRelsPath}/get-timeouts");

            return apiClientProxy.Get<KELiteWebEditorTimeoutsDTO>(getGetTimeoutsUri);
        }
    }
}
