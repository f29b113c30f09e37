/*
 * Lists docflows for an account and docflow type, filtered either by last-change time or by
 * timestamp strings, with optional paging, and fetches a single docflow by its key. Both public
 * list overloads pass a lambda to the private GetDocflowsList. That method checks the arguments
 * and resolves the "get-docflows-list" template with the account key and docflow type. It then
 * lets the lambda append optional query parameters to the resolved URI and performs the GET
 * through apiClientProxy. GetDocflow resolves its own template from the four parts of an
 * IDocflowKey.
 */
namespace Kontur.KELite.Api.Client.V1.Docflows
{
    using System;

    using Accounts;

    using JetBrains.Annotations;

    using global::KELite.Common.Tools.Extensions;

    using Kontur.Api;

    using POCOs;

    using Resta.UriTemplates;

    using ServiceDescriptions;


    /// <summary>
    /// Клиент для получения списка и URI API документов c учётом фильтров, переданных в параметрах и URI API транзакций  
    /// </summary>
    public class DocflowsClient : IDocflowsClient
    {
        private readonly string controllerRelsPath;
        private readonly IApiClientProxy apiClientProxy;
        private readonly IServiceDescriptionUriGetter serviceDescriptionUriGetter;

        /// <summary>
        /// All dependencies must be non-null; a null one throws ArgumentNullException during
        /// construction.
        /// </summary>
        public DocflowsClient(
            [NotNull] string controllerRelsPath,
            [NotNull] IApiClientProxy apiClientProxy,
            [NotNull] IServiceDescriptionUriGetter serviceDescriptionUriGetter)
        {
            this.controllerRelsPath = controllerRelsPath ?? throw new ArgumentNullException(nameof(controllerRelsPath));
            this.apiClientProxy = apiClientProxy ?? throw new ArgumentNullException(nameof(apiClientProxy));
            this.serviceDescriptionUriGetter = serviceDescriptionUriGetter ?? throw new ArgumentNullException(nameof(serviceDescriptionUriGetter));
        }

        /// <inheritdoc />
        public DocflowsListDTO GetDocflowsList(
            IAccountKey accountKey,
            DocflowType docflowType,
            DateTime? lastChangeDateTimeUTCFrom,
            DateTime? lastChangeDateTimeUTCTo,
            long? skip,
            int? take)
        {
            // Each filter is appended only when present, so passing all nulls requests the list
            // with no added query parameters.
            return GetDocflowsList(
                accountKey,
                docflowType,
                uri =>
                {
                    if (lastChangeDateTimeUTCFrom.HasValue)
                    {
                        // The value is converted to UTC before being formatted with the round-trip
                        // "O" pattern, so the sent text ends with Z; a value whose Kind is
                        // Unspecified is treated as local time and shifted.
                        uri = uri.AddQueryParameter("last-change-date-time-utc-from", lastChangeDateTimeUTCFrom.Value.ToUniversalTime().ToString("O"));
                    }

                    if (lastChangeDateTimeUTCTo.HasValue)
                    {
                        uri = uri.AddQueryParameter("last-change-date-time-utc-to", lastChangeDateTimeUTCTo.Value.ToUniversalTime().ToString("O"));
                    }

                    if (skip.HasValue)
                    {
                        // skip and take are sent only when given, and their ranges are not checked
                        // here, so a negative take reaches the server as is.
                        uri = uri.AddQueryParameter("skip", skip.Value.ToString());
                    }

                    if (take.HasValue)
                    {
                        uri = uri.AddQueryParameter("take", take.Value.ToString());
                    }

                    return uri;
                });
        }

        /// <inheritdoc />
        public DocflowsListDTO GetDocflowsList(
            IAccountKey accountKey,
            DocflowType docflowType,
            string timestampFrom,
            string timestampTo,
            long? skip,
            int? take)
        {
            // This overload filters by timestamp strings instead of dates and passes them through
            // unchanged.
            return GetDocflowsList(
                accountKey,
                docflowType,
                uri =>
                {
                    // Null, empty and whitespace-only strings all count as absent, so "  " adds no
                    // timestamp-from parameter.
                    if (!string.IsNullOrWhiteSpace(timestampFrom))
                    {
                        uri = uri.AddQueryParameter("timestamp-from", timestampFrom);
                    }

                    if (!string.IsNullOrWhiteSpace(timestampTo))
                    {
                        uri = uri.AddQueryParameter("timestamp-to", timestampTo);
                    }

                    if (skip.HasValue)
                    {
                        uri = uri.AddQueryParameter("skip", skip.Value.ToString());
                    }

                    if (take.HasValue)
                    {
                        uri = uri.AddQueryParameter("take", take.Value.ToString());
                    }

                    return uri;
                });
        }

        /// <summary>
        /// Получить документ на обработку.
        /// </summary>
        /// <returns>Документ</returns>
        public DocflowDTO GetDocflow(IDocflowKey docflowKey)
        {
            if (docflowKey == null)
            {
                throw new ArgumentNullException(nameof(docflowKey));
            }

            // The rel is the controller path joined with "/get-docflow"; its variables use literal
            // names filled from docflowKey properties.
            var uriTemplate = new UriTemplate(serviceDescriptionUriGetter.Get(controllerRelsPath + "/get-docflow").ToString());
            var uri = uriTemplate.GetResolver()
                .Bind("accountKey", docflowKey.AccountKey.ToString())
                .Bind("organizationId", docflowKey.OrganizationId.ToNString())
                .Bind("docflowType", docflowKey.DocflowType.ToString())
                .Bind("docflowId", docflowKey.DocflowId.ToNString())
                .ResolveUri();

            var docflowDto = apiClientProxy.Get<DocflowDTO>(uri);
            return docflowDto;
        }

        /// <summary>
        /// This is the shared body of both list overloads. addQueryParameters receives the URI
        /// already resolved from the template and must return the URI to request. Query parameters
        /// are therefore appended only after the path variables are bound.
        /// </summary>
        private DocflowsListDTO GetDocflowsList(
            IAccountKey accountKey,
            DocflowType docflowType,
            Func<Uri, Uri> addQueryParameters)
        {
            if (accountKey == null)
            {
                throw new ArgumentNullException(nameof(accountKey));
            }

            if (docflowType == null)
            {
                throw new ArgumentNullException(nameof(docflowType));
            }

            var uriTemplate = new UriTemplate(serviceDescriptionUriGetter.Get(controllerRelsPath + "/get-docflows-list").ToString());
            var uri = uriTemplate.GetResolver()
                .Bind(nameof(accountKey), accountKey.ToString())
                .Bind(nameof(docflowType), docflowType.ToString())
                .ResolveUri();

            // The lambda reassigns uri after each AddQueryParameter call, in the order from, to,
            // skip, take, and returns the last result.
            uri = addQueryParameters(uri);

            var docflowsDto = apiClientProxy.Get<DocflowsListDTO>(uri);
            return docflowsDto;
        }
    }
}
