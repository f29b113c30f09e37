/*
 * Opens a support session by POSTing a SupportSessionCreationDTO to the endpoint found under
 * "<prefix>/post-support-session" and returning the server's SupportSessionDTO.
 */
using System;
using JetBrains.Annotations;
using Kontur.KELite.Api.Client.ServiceDescriptions;
using Kontur.KELite.Api.Client.V1.Support.POCOs;

namespace Kontur.KELite.Api.Client.V1.Support
{
	public class SupportClient : ISupportClient
	{
		private readonly string controllerRelsPath;
		private readonly IApiClientProxy                apiClientProxy;
		private readonly IServiceDescriptionUriGetter   serviceDescriptionUriGetter;

		public SupportClient([NotNull] string controllerRelsPath, [NotNull] IApiClientProxy apiClientProxy, [NotNull] IServiceDescriptionUriGetter serviceDescriptionUriGetter)
		{
			this.controllerRelsPath = controllerRelsPath ?? throw new ArgumentNullException(nameof(controllerRelsPath));
			this.apiClientProxy = apiClientProxy ?? throw new ArgumentNullException(nameof(apiClientProxy));
			this.serviceDescriptionUriGetter = serviceDescriptionUriGetter ?? throw new ArgumentNullException(nameof(serviceDescriptionUriGetter));
		}

		public SupportSessionDTO CreateSupportSession([NotNull] SupportSessionCreationDTO sessionCreationDto)
		{
			// Only the body as a whole is checked. Its inner fields, such as ZippedLogs, may be
			// null and are sent as they are.
			if (sessionCreationDto == null)
				throw new ArgumentNullException(nameof(sessionCreationDto));

			// The looked-up URI is used directly, with no template binding and no account key,
			// unlike the organization and print-task clients.
			var uri = serviceDescriptionUriGetter.Get($"{controllerRelsPath}/post-support-session");

			return apiClientProxy.Post<SupportSessionCreationDTO, SupportSessionDTO>(uri, sessionCreationDto);
		}
	}
}
