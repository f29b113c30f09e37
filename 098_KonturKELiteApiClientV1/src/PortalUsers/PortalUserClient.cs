/*
 * Reads the current portal user with one parameterless GET. The endpoint is looked up under
 * "<prefix>/get-portal-user" and the reply is deserialised into PortalUserDTO.
 */
using System;

using JetBrains.Annotations;

using Kontur.KELite.Api.Client.ServiceDescriptions;
using Kontur.KELite.Api.Client.V1.PortalUsers.POCOs;

namespace Kontur.KELite.Api.Client.V1.PortalUsers
{
    public class PortalUserClient : IPortalUserClient
    {
        private readonly string controllerRelsPath;
        private readonly IApiClientProxy                apiClientProxy;
        private readonly IServiceDescriptionUriGetter   serviceDescriptionUriGetter;

        public PortalUserClient([NotNull] string controllerRelsPath, [NotNull] IApiClientProxy apiClientProxy, [NotNull] IServiceDescriptionUriGetter serviceDescriptionUriGetter)
        {
            this.controllerRelsPath = controllerRelsPath ?? throw new ArgumentNullException(nameof(controllerRelsPath));
            this.apiClientProxy = apiClientProxy ?? throw new ArgumentNullException(nameof(apiClientProxy));
            this.serviceDescriptionUriGetter = serviceDescriptionUriGetter ?? throw new ArgumentNullException(nameof(serviceDescriptionUriGetter));
        }

        public PortalUserDTO Get()
        {
            // The looked-up value is converted to a string and wrapped in a new Uri, with no
            // template resolution, so any template variables in the entry would stay unexpanded.
            var uri = new Uri(serviceDescriptionUriGetter.Get($"{controllerRelsPath}/get-portal-user").ToString());

            return apiClientProxy.Get<PortalUserDTO>(uri);
        }
    }
}
