/*
 * Requests upload details for content to be placed in drive storage on behalf of one account.
 * CreateDriveInformation resolves the "posting-drive-information" template under
 * controllerRelsPath with only the account key. It posts the request DTO and returns the
 * DriveInformationDTO from the reply, which holds the part-upload URI, the count of bytes already
 * uploaded and the final content URI.
 */
namespace Kontur.KELite.Api.Client.V1.Drive
{
    using System;

    using Accounts;

    using JetBrains.Annotations;

    using POCOs;

    using Resta.UriTemplates;

    using ServiceDescriptions;

    /// <summary>
    /// Клиент для работы с Drive.ru.
    /// </summary>
    public class DriveInformationClient : IDriveInformationClient
    {
        private readonly string controllerRelsPath;
        private readonly IApiClientProxy apiClientProxy;
        private readonly IServiceDescriptionUriGetter serviceDescriptionUriGetter;

        /// <summary>
        /// All three dependencies are required; a null one throws ArgumentNullException during
        /// construction.
        /// </summary>
        public DriveInformationClient(
            [NotNull] string controllerRelsPath,
            [NotNull] IApiClientProxy apiClientProxy,
            [NotNull] IServiceDescriptionUriGetter serviceDescriptionUriGetter)
        {
            this.controllerRelsPath = controllerRelsPath ?? throw new ArgumentNullException(nameof(controllerRelsPath));
            this.apiClientProxy = apiClientProxy ?? throw new ArgumentNullException(nameof(apiClientProxy));
            this.serviceDescriptionUriGetter = serviceDescriptionUriGetter ?? throw new ArgumentNullException(nameof(serviceDescriptionUriGetter));
        }

        /// <inheritdoc />
        public DriveInformationDTO CreateDriveInformation(IAccountKey accountKey, DriveInformationRequestDTO driveInformationRequestDto)
        {
            if (accountKey == null)
            {
                throw new ArgumentNullException(nameof(accountKey));
            }

            if (driveInformationRequestDto == null)
            {
                throw new ArgumentNullException(nameof(driveInformationRequestDto));
            }

            var uriTemplate = new UriTemplate(serviceDescriptionUriGetter.Get(controllerRelsPath + "/posting-drive-information").ToString());
            // The account key is the only path variable; the content ID, content type and lifetime
            // in days travel in the request body.
            var uri = uriTemplate.GetResolver()
                .Bind(nameof(accountKey), accountKey.ToString())
                .ResolveUri();

            // The DTO deserialized from the reply is returned unchanged.
            var driveInformationDto = apiClientProxy.Post<DriveInformationRequestDTO, DriveInformationDTO>(uri, driveInformationRequestDto);
            return driveInformationDto;
        }
    }
}
