/*
 * Sends a PATCH that carries a transaction DTO to the API address of that transaction within a
 * docflow. The address comes from a URI template found under controllerRelsPath. It is resolved
 * from the four parts of the docflow key plus the transaction's own ID.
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
    /// Клиент для работы с URI API транзакций.
    /// </summary>
    public class TransactionsClient : ITransactionsClient
    {
        private readonly string controllerRelsPath;
        private readonly IApiClientProxy apiClientProxy;
        private readonly IServiceDescriptionUriGetter serviceDescriptionUriGetter;

        /// <summary>
        /// Each dependency must be non-null; a null one throws here.
        /// </summary>
        public TransactionsClient(
            [NotNull] string controllerRelsPath,
            [NotNull] IApiClientProxy apiClientProxy,
            [NotNull] IServiceDescriptionUriGetter serviceDescriptionUriGetter)
        {
            this.controllerRelsPath = controllerRelsPath ?? throw new ArgumentNullException(nameof(controllerRelsPath));
            this.apiClientProxy = apiClientProxy ?? throw new ArgumentNullException(nameof(apiClientProxy));
            this.serviceDescriptionUriGetter = serviceDescriptionUriGetter ?? throw new ArgumentNullException(nameof(serviceDescriptionUriGetter));
        }

        /// <inheritdoc />
        public void PatchTransaction(IDocflowKey docflowKey, TransactionDTO transaction)
        {
            // Both arguments are required, because the URI needs the key and the transaction
            // supplies both the ID and the body.
            if (docflowKey == null)
            {
                throw new ArgumentNullException(nameof(docflowKey));
            }

            if (transaction == null)
            {
                throw new ArgumentNullException(nameof(transaction));
            }

            var uriTemplate = new UriTemplate(serviceDescriptionUriGetter.Get(controllerRelsPath + "/patch-transaction").ToString());
            // The transactionId path value is taken from transaction.Id, so the addressed
            // transaction and the sent body always refer to the same ID; Guid.Empty is bound as
            // is.
            var uri = uriTemplate.GetResolver()
                .Bind("accountKey", docflowKey.AccountKey.ToString())
                .Bind("organizationId", docflowKey.OrganizationId.ToNString())
                .Bind("docflowType", docflowKey.DocflowType.ToString())
                .Bind("docflowId", docflowKey.DocflowId.ToNString())
                .Bind("transactionId", transaction.Id.ToNString())
                .ResolveUri();

            // The whole DTO is sent as the body, and no result is returned to the caller.
            apiClientProxy.Patch(uri, transaction);
        }
    }
}
