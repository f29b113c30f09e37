/*
 * Builds and posts a transaction to a docflow. The package overload first uploads the package's
 * documents and wraps them with a fresh id, the abonent, user and organization from the AUO, the
 * docflow id and a UTC timestamp. The other overload serializes the transaction to XML, posts it
 * through the injected invoker and parses the server's reply into an ExternTransactionInfo.
 */
using System;
using System.Linq;

using KE.API.ApiKeyProviders;
using KE.API.Tools.Http;
using KE.API.TransportObjects;
using KE.API.TransportObjects.TransportPackage;

using log4net;


namespace KE.API.ExternApiService
{
    public class ExternApiTransactionSender : IExternApiTransactionSender
    {
        public ExternApiTransactionSender(IApiKeyProvider apiKeyProvider, IHttpConnectorInvoker invoker, IExternApiUploadService uploadService, ILog log)
        {
            this.apiKeyProvider = apiKeyProvider;
            this.invoker = invoker;
            this.uploadService = uploadService;
            this.log = log;
        }

        public ExternTransactionInfo Send(AUO auo, Guid dcId, ExternPackage sendPackage)
        {
            // The id is generated here, so each call creates a distinct transaction even for the
            // same package.
            var transactionId = Guid.NewGuid();
            // Documents are uploaded while this object is built, so an upload failure occurs
            // before anything is posted.
            var transaction = new ExternTransaction
                {
                    Id = new ExternUuid(transactionId),
                    Type = sendPackage.TransactionName,
                    Abonent = new ExternUuidInAttribute(auo.Abonent),
                    User = new ExternUuidInAttribute(auo.User),
                    Organization = new ExternUuidInAttribute(auo.Org),
                    Date = DateTime.UtcNow,
                    Docflow = new ExternUuidInAttribute(dcId),
                    Documents = uploadService.UploadDocuments(sendPackage).ToList()
                };

            return Send(transaction);
        }

        public ExternTransactionInfo Send(ExternTransaction transaction)
        {
            var transactionBytes = new ExternTransactionSerializer(log).Serialize(transaction);
            // API-key request parameters are built for each call from the shared provider.
            var result = invoker.Invoke(new XmlExternApiHttpRequestParams(apiKeyProvider), transactionBytes);
            return new ExternTransactionInfoSerializer(log).DeSerialize(result.Data, "Сервер вернул некорректное содержимое для созданной транзакции");
        }

        private readonly IApiKeyProvider apiKeyProvider;
        private readonly IHttpConnectorInvoker invoker;
        private readonly IExternApiUploadService uploadService;
        private readonly ILog log;
    }
}
