/*
 * Turns an outgoing package into a Transaction body: ids come from the caller and the AUO, and
 * each package document becomes a Document with its signatures converted through the signature
 * provider. Documents with content are obtained from the document provider, while empty ones carry
 * only their id.
 */
using System;
using System.Linq;
using KE.API.ExternDocflowServiceV2.TransportObjects;
using KE.API.TransportObjects.TransportPackage;
using log4net;

namespace KE.API.ExternDocflowServiceV2
{
    public class TransactionBuilder : ITransactionBuilder
    {
        public TransactionBuilder(IDocumentProvider documentProvider, IExternSignatureProvider signatureProvider, ILog log)
        {
            if (documentProvider == null)
                throw new ArgumentNullException("documentProvider");
            if (signatureProvider == null)
                throw new ArgumentNullException("signatureProvider");
            if (log == null)
                throw new ArgumentNullException("log");
            this.signatureProvider = signatureProvider;
            this.documentProvider = documentProvider;
            this.log = log;
        }

        public Transaction CreateTransaction(Guid id, AUO auo, Guid dcId, string type, ExternPackage package)
        {
            log.Info($"Создание транзакции (id:{id}, type:{type}, dcid:{dcId})");
            // CreationDate is left null, and Documents are produced while the object is built, so
            // all provider calls happen inside CreateTransaction.
            var transaction = new Transaction
            {
                Id = id,
                DocflowId = dcId,
                Type = type,
                AbonentId = auo.Abonent,
                UserId = auo.User,
                OrganizationId = auo.Org,
                CreationDate = null,
                Documents = UploadDocumentsAndSignatures(package)
            };
            return transaction;
        }

        private System.Collections.Generic.List<Document> UploadDocumentsAndSignatures(ExternPackage package)
        {
            var result = new System.Collections.Generic.List<Document>();
            foreach (var internPackageDocument in package.GetDocuments())
            {
                Document document = null;
                // A null or zero-size RawContent skips the document provider and yields a Document
                // holding only the Id, which still gets signatures below.
                if (internPackageDocument.RawContent == null || internPackageDocument.RawContent.Size == 0)
                    document = new Document {Id = internPackageDocument.Id};
                else
                    document = documentProvider.GetDocument(internPackageDocument);

                // Signatures are matched by document id; the converted list replaces any
                // Signatures the provider's Document held, and documents keep the package order.
                var signatures = package.FindSignatures(internPackageDocument.Id);
                document.Signatures = signatures.Select(s => signatureProvider.GetSignature(s)).ToList();
                result.Add(document);
            }
            return result;
        }

        private readonly IDocumentProvider documentProvider;
        private readonly IExternSignatureProvider signatureProvider;
        protected readonly ILog log;
    }
}
