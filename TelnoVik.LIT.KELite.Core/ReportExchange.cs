// TelnoVik.LIT.KELite.Core: what the cores of the fund and statistics reports share when a report goes to the service
// and its answers come back: the package of the documents the user added, each signed with the organization's
// certificate, and the documents of the service's transactions written into the report once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using KE.API.ExternDocflowServiceV2;
using KE.API.ExternDocflowServiceV2.DocflowDescriptions;
using Requisites = KE.API.ExternDocflowServiceV2.TransportObjects.Requisites;
using KE.API.TransportObjects;
using KE.API.TransportObjects.TransportPackage;
using Kontur.KELite.Api.Client.V1.Docflows.POCOs;
using TelnoVik.LIT.Cryptography;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Docflows.Models;
using TelnoVik.LIT.KELite.Core.Service.Transport;
using TelnoVik.LIT.KELite.Tools.Data;

namespace TelnoVik.LIT.KELite.Core
{
    internal static class ReportExchange
    {
        /// <summary>
        /// Sends the report's own documents (those the user added) as the first transaction of a docflow with the
        /// report's id, signed with the organization's certificate, and marks the report sent.
        /// </summary>
        public static void Send<TDescription>(DC dc, IKETransport transport, IApiDocflowService<TDescription> api, ExternDocFlowEnum kind, string transactionName,
                                              Func<Document, string> documentType, TDescription description)
            where TDescription : IDocflowDescription
        {
            var organization = dc.Organization ?? throw new InvalidOperationException($"У документооборота {dc} не задана организация");
            var certificate = organization.SignCertificate ?? transport.Account.Certificate
                              ?? throw new InvalidOperationException($"У организации {organization.Title} нет сертификата для подписи");
            var package = new ExternPackage(kind, dc.Id, transactionName, Guid.NewGuid(), DateTime.Now);
            foreach (var document in dc.Documents.Where(document => document.IsInitial && document.HasContent()))
            {
                package.AddDocument(new ExternPackageDocument(document.Id, documentType(document), document.FileName, "application/octet-stream",
                                                              ExternCompressionEnum.None, ExternEncryptionEnum.None, new ByteArrayData(document.GetContent())));
                package.AddSignature(new ExternPackageSignature(document.Id, ExternSignerEnum.OrganizationRepresentative, ExternEncryptionEnum.None,
                                                                Sign(document.GetContent(), certificate)));
            }
            var x509 = certificate.GetX509Certificate();
            var sent = api.SendDocflow(transport.GetAuo(organization.OrganizationId), package, description, certificate.Serialize(), x509.Thumbprint,
                                       new string[0], new string[0], new Requisites());
            dc.SendTime = sent?.SendDate == null || sent.SendDate == default(DateTime) ? DateTime.Now : sent.SendDate;
        }

        /// <summary>The report's own documents (those the user added) as the documents of a package, of the kind's types.</summary>
        public static IEnumerable<ExternPackageDocument> OwnDocuments(DC dc, Func<Document, string> documentType) =>
            dc.Documents.Where(document => document.IsInitial && document.HasContent())
              .Select(document => new ExternPackageDocument(document.Id, documentType(document), document.FileName, "application/octet-stream",
                                                            ExternCompressionEnum.None, ExternEncryptionEnum.None, new ByteArrayData(document.GetContent())));

        /// <summary>A detached CMS signature of the content with the private key of the certificate found in the user's store.</summary>
        private static byte[] Sign(byte[] content, Certificate certificate)
        {
            var x509 = certificate.GetX509Certificate();
            if (!x509.HasPrivateKey)
                using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
                {
                    store.Open(OpenFlags.ReadOnly);
                    x509 = store.Certificates.Find(X509FindType.FindByThumbprint, x509.Thumbprint, false).OfType<X509Certificate2>().FirstOrDefault(found => found.HasPrivateKey)
                           ?? throw new CryptographicException($"Не найден закрытый ключ сертификата {x509.Subject}");
                }
            var signedCms = new SignedCms(new ContentInfo(content), true);
            signedCms.ComputeSignature(new CmsSigner(x509));
            return signedCms.Encode();
        }

        /// <summary>
        /// Writes into the report the documents of the service's transactions it has not got yet (the service's ids are
        /// kept, so each comes once), each as the document the kind makes of it, with its signatures; a transaction of a
        /// kind the report does not know brings nothing. The report's status moves with the documents.
        /// </summary>
        public static void Receive(DC dc, KELiteDocflow docflow, Func<DocumentDTO, byte[]> readContent, Func<KELiteTransaction, DocumentDTO, Document, Document> documentOf) =>
            Receive(dc, docflow.AllTransactions(), readContent, documentOf);

        /// <summary>Writes into the docflow the documents of the transactions it has not got yet, as <see cref="Receive(DC, KELiteDocflow, Func{DocumentDTO, byte[]}, Func{KELiteTransaction, DocumentDTO, Document, Document})"/> does.</summary>
        public static void Receive(DC dc, IEnumerable<KELiteTransaction> transactions, Func<DocumentDTO, byte[]> readContent,
                                   Func<KELiteTransaction, DocumentDTO, Document, Document> documentOf)
        {
            var known = new HashSet<Guid>(dc.Documents.Select(document => document.Id));
            foreach (var transaction in transactions)
            {
                Document first = null;
                foreach (var received in transaction.Documents.Where(received => !known.Contains(received.Id)))
                {
                    var document = documentOf(transaction, received, first);
                    if (document == null)
                        continue;
                    document.Id = received.Id;
                    document.FileName = received.Filename;
                    document.CreateTime = transaction.CreationDate ?? DateTime.UtcNow;
                    document.Content = readContent(received);
                    foreach (var signature in received.Signatures ?? new SignatureDTO[0])
                        document.AddSignature(new Signature {SignatureTypeName = signature.Type, Content = signature.ContentData});
                    dc.AddDocument(document);
                    first = first ?? document;
                    known.Add(received.Id);
                }
            }
        }

        /// <summary>A new report of the account's organization the service's docflow is for, under the docflow's id; null when the account has not the organization.</summary>
        public static T NewReceived<T>(Service.NH.INHibernateService nHibernateService, KELiteDocflow docflow, IAccount account) where T : DC, new()
        {
            var found = account.FnsOrganizations.Find(docflow.OrganizationId);
            var organization = found == null ? null : nHibernateService.Get<Organization>(found.Id);
            if (organization == null)
                return null;
            return new T {Id = docflow.Id, Organization = organization, SendTime = docflow.SendDateTime == default(DateTime) ? (DateTime?)null : docflow.SendDateTime};
        }
    }
}
