/*
 * Asks the server whether a given application version needs an update. The endpoint URI comes from
 * the service description as a URI template, the version is bound into it, and the result is read
 * with a GET into NeedUpdateInfoDTO.
 */
using System;

using JetBrains.Annotations;

using Kontur.Api;
using Kontur.KELite.Api.Client.ServiceDescriptions;
using Kontur.KELite.Api.Client.V1.NeedUpdate.POCOs;

using Resta.UriTemplates;

namespace Kontur.KELite.Api.Client.V1.NeedUpdate
{
    public class NeedUpdateClient : INeedUpdateClient
    {
        private readonly string controllerRelsPath;
        private readonly IApiClientProxy                apiClientProxy;
        private readonly IServiceDescriptionUriGetter   serviceDescriptionUriGetter;

        public NeedUpdateClient([NotNull] string controllerRelsPath, [NotNull] IApiClientProxy apiClientProxy, [NotNull] IServiceDescriptionUriGetter serviceDescriptionUriGetter)
        {
            this.controllerRelsPath = controllerRelsPath ?? throw new ArgumentNullException(nameof(controllerRelsPath));
            this.apiClientProxy = apiClientProxy ?? throw new ArgumentNullException(nameof(apiClientProxy));
            this.serviceDescriptionUriGetter = serviceDescriptionUriGetter ?? throw new ArgumentNullException(nameof(serviceDescriptionUriGetter));
        }

        public NeedUpdateInfoDTO Get(Version keliteVersion)
        {
            // Rejected before any lookup, because ToString is called on the version when it is
            // bound.
            if (keliteVersion == null)
                throw new ArgumentNullException(nameof(keliteVersion));

            // The description entry is treated as a URI template. Version.ToString yields, for
            // example, "1.2.3" for new Version(1, 2, 3), and that string is bound to the "version"
            // variable.
            var uriTemplate = new UriTemplate(serviceDescriptionUriGetter.Get($"{controllerRelsPath}/get-need-update-flag").ToString());
            var uri = uriTemplate
                .GetResolver()
                .Bind("version", keliteVersion.ToString())
                .ResolveUri();

            return apiClientProxy.Get<NeedUpdateInfoDTO>(uri);
        }
    }
}
