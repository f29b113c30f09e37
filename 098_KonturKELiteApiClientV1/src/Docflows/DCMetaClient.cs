/*
 * Stores and reads the metadata kept for the document collection of one docflow. Both methods take
 * the path values (account key, organization, docflow type and docflow ID) from an IDocflowKey and
 * resolve them into a URI template found under controllerRelsPath. They then call apiClientProxy.
 * CreateOrUpdate posts a DCMetaDTO and returns the integer the server sends back, and Get reads
 * the DTO for the same key.
 */
namespace Kontur.KELite.Api.Client.V1.Docflows
{
    using System;

    using JetBrains.Annotations;

    using global::KELite.Common.Tools.Extensions;

    using POCOs;

    using Resta.UriTemplates;

    using ServiceDescriptions;

    /// <summary>
    /// Клиент для взаимодействия с метаинформацией для списка документов. 
    /// </summary>
    public class DCMetaClient : IDCMetaClient
    {
        private readonly string controllerRelsPath;
        private readonly IApiClientProxy apiClientProxy;
        private readonly IServiceDescriptionUriGetter serviceDescriptionUriGetter;

        /// <summary>
        /// Null dependencies are rejected at construction, so a misconfigured client fails at once
        /// instead of on first use.
        /// </summary>
        public DCMetaClient(
            [NotNull] string controllerRelsPath,
            [NotNull] IApiClientProxy apiClientProxy,
            [NotNull] IServiceDescriptionUriGetter serviceDescriptionUriGetter)
        {
            this.controllerRelsPath = controllerRelsPath ?? throw new ArgumentNullException(nameof(controllerRelsPath));
            this.apiClientProxy = apiClientProxy ?? throw new ArgumentNullException(nameof(apiClientProxy));
            this.serviceDescriptionUriGetter = serviceDescriptionUriGetter ?? throw new ArgumentNullException(nameof(serviceDescriptionUriGetter));
        }

        /// <inheritdoc />
        public int CreateOrUpdate(IDocflowKey docflowKey, DCMetaDTO dcMetaDto)
        {
            if (docflowKey == null)
            {
                throw new ArgumentNullException(nameof(docflowKey));
            }

            if (dcMetaDto == null)
            {
                throw new ArgumentNullException(nameof(dcMetaDto));
            }

            // Variable names are literal strings here, not nameof, because the values come from
            // properties of docflowKey; they must match the variables of the "post-collection"
            // template.
            var uriTemplate = new UriTemplate(serviceDescriptionUriGetter.Get(controllerRelsPath + "/post-collection").ToString());
            var uri = uriTemplate.GetResolver()
                .Bind("accountKey", docflowKey.AccountKey.ToString())
                .Bind("organizationId", docflowKey.OrganizationId.ToNString())
                .Bind("docflowType", docflowKey.DocflowType.ToString())
                .Bind("docflowId", docflowKey.DocflowId.ToNString())
                .ResolveUri();

            // The integer returned by the server is handed back to the caller unchanged as the
            // metadata ID.
            var dcMetaId = apiClientProxy.Post<DCMetaDTO, int>(uri, dcMetaDto);
            return dcMetaId;
        }

        /// <inheritdoc />
        public DCMetaDTO Get(IDocflowKey docflowKey)
        {
            if (docflowKey == null)
            {
                throw new ArgumentNullException(nameof(docflowKey));
            }

            // Same four bindings as CreateOrUpdate, but resolved against the "get-collection"
            // relation.
            var uriTemplate = new UriTemplate(serviceDescriptionUriGetter.Get(controllerRelsPath + "/get-collection").ToString());
            var uri = uriTemplate.GetResolver()
                .Bind("accountKey", docflowKey.AccountKey.ToString())
                .Bind("organizationId", docflowKey.OrganizationId.ToNString())
                .Bind("docflowType", docflowKey.DocflowType.ToString())
                .Bind("docflowId", docflowKey.DocflowId.ToNString())
                .ResolveUri();

            var dcMetaDto = apiClientProxy.Get<DCMetaDTO>(uri);
            return dcMetaDto;
        }
    }
}
