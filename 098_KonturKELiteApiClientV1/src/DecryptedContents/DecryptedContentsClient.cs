/*
 * Uploads the decrypted content of one document in a docflow and checks whether that content
 * exists. Each method checks its reference-type arguments and looks up a link relation under
 * controllerRelsPath through serviceDescriptionUriGetter. It binds the account key, organization,
 * docflow type, docflow ID and document ID into the URI template from that lookup, then sends the
 * request through apiClientProxy. Upload posts the DTO as the body, and Exists issues a GET and
 * returns the boolean it receives.
 */
namespace Kontur.KELite.Api.Client.V1.DecryptedContents
{
    using System;

    using Accounts;

    using Docflows.POCOs;

    using JetBrains.Annotations;

    using global::KELite.Common.Tools.Extensions;

    using Resta.UriTemplates;

    using ServiceDescriptions;

    /// <summary>
    /// Клиент работы с расшифровываемым контентом документа на обработку.
    /// </summary>
    public class DecryptedContentsClient : IDecryptedContentsClient
    {
        private readonly string controllerRelsPath;
        private readonly IApiClientProxy apiClientProxy;
        private readonly IServiceDescriptionUriGetter serviceDescriptionUriGetter;

        /// <summary>
        /// All three dependencies are required, and a null one throws ArgumentNullException here
        /// rather than on the first request.
        /// </summary>
        public DecryptedContentsClient(
            [NotNull] string controllerRelsPath,
            [NotNull] IApiClientProxy apiClientProxy,
            [NotNull] IServiceDescriptionUriGetter serviceDescriptionUriGetter)
        {
            this.controllerRelsPath = controllerRelsPath ?? throw new ArgumentNullException(nameof(controllerRelsPath));
            this.apiClientProxy = apiClientProxy ?? throw new ArgumentNullException(nameof(apiClientProxy));
            this.serviceDescriptionUriGetter = serviceDescriptionUriGetter ?? throw new ArgumentNullException(nameof(serviceDescriptionUriGetter));
        }

        /// <inheritdoc />
        public void Upload(
            DecryptedContentDTO decryptedContentDto,
            IAccountKey accountKey,
            Guid organizationId,
            DocflowType docflowType,
            Guid docflowId,
            Guid documentId)
        {
            // Only reference-type arguments are checked; the Guid IDs cannot be null and are bound
            // as given, Guid.Empty included.
            if (decryptedContentDto == null)
            {
                throw new ArgumentNullException(nameof(decryptedContentDto));
            }

            if (accountKey == null)
            {
                throw new ArgumentNullException(nameof(accountKey));
            }

            if (docflowType == null)
            {
                throw new ArgumentNullException(nameof(docflowType));
            }

            // The template is fetched from the service description on every call rather than kept
            // in a field; the rel is the controller path joined with "/post-decrypted-content".
            var uriTemplate = new UriTemplate(serviceDescriptionUriGetter.Get(controllerRelsPath + "/post-decrypted-content").ToString());
            // Variable names come from nameof, so renaming a parameter changes the template
            // variable it fills; for example, the accountKey parameter fills the template variable
            // accountKey.
            var uri = uriTemplate.GetResolver()
                .Bind(nameof(accountKey), accountKey.ToString())
                .Bind(nameof(organizationId), organizationId.ToNString())
                .Bind(nameof(docflowType), docflowType.ToString())
                .Bind(nameof(docflowId), docflowId.ToNString())
                .Bind(nameof(documentId), documentId.ToNString())
                .ResolveUri();

            // The response type is object and the call's return value is discarded, so Upload
            // reports nothing back to the caller.
            apiClientProxy.Post<DecryptedContentDTO, object>(uri, decryptedContentDto);
        }

        /// <inheritdoc />
        public bool Exists(IAccountKey accountKey, Guid organizationId, DocflowType docflowType, Guid docflowId, Guid documentId)
        {
            if (accountKey == null)
            {
                throw new ArgumentNullException(nameof(accountKey));
            }

            if (docflowType == null)
            {
                throw new ArgumentNullException(nameof(docflowType));
            }

            // Same five bindings as Upload, against the "get-decrypted-content-exists" relation.
            var uriTemplate = new UriTemplate(serviceDescriptionUriGetter.Get(controllerRelsPath + "/get-decrypted-content-exists").ToString());
            var uri = uriTemplate.GetResolver()
                .Bind(nameof(accountKey), accountKey.ToString())
                .Bind(nameof(organizationId), organizationId.ToNString())
                .Bind(nameof(docflowType), docflowType.ToString())
                .Bind(nameof(docflowId), docflowId.ToNString())
                .Bind(nameof(documentId), documentId.ToNString())
                .ResolveUri();

            // The boolean read by apiClientProxy is returned unchanged.
            var exists = apiClientProxy.Get<bool>(uri);
            return exists;
        }
    }
}
