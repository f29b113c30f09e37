/*
 * Turns an outgoing package into a docflow build description and uploads its documents and
 * signatures along the way. UploadDocsAndBuild copies the docflow id, type and the abonent, user
 * and organization ids into a DocflowBuildInfo. It then lists the documents, each carrying the
 * signatures found for it. It adds a main certificate only when some certificate data was
 * supplied, and lists extra certificates tagged as admin or user-group. The document and signature
 * providers passed to the constructor do the per-item work, so any uploading happens inside the
 * build call, before it returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using KE.API.ExternDocflowServiceV2.DocflowDescriptions;
using KE.API.ExternDocflowServiceV2.TransportObjects;
using KE.API.TransportObjects.TransportPackage;
using AdditionalCertificateInfo = KE.API.TransportObjects.AdditionalCertificateInfo;
using TelnoVik.LIT.KELite.Tools.Extensions;
using log4net;

namespace KE.API.ExternDocflowServiceV2
{
    public class DocflowBuilder : IDocflowBuilder
    {
        public DocflowBuilder(IDocumentProvider documentProvider, IExternSignatureProvider signatureProvider, ILog log)
        {
            this.documentProvider = documentProvider;
            this.signatureProvider = signatureProvider;
            this.log = log;
        }

        /// <summary>
        /// Documents are uploaded while the object initializer runs, so a failed upload throws
        /// before the certificates are filled in and no partial result is returned.
        /// </summary>
        public DocflowBuildInfo<TDescription> UploadDocsAndBuild<TDescription>(AUO auo,
                                                                               ExternPackage package,
                                                                               TDescription description,
                                                                               byte[] certificateContent,
                                                                               string certificateThumbprint,
                                                                               IEnumerable<string> adminCertificatesThumbprints,
                                                                               IEnumerable<string> groupCertificatesThumbprints,
                                                                               Requisites docflowRequisites)
            where TDescription : IDocflowDescription
        {
            log.Info($"Отправка ДО {package.DCType} id:{package.DcId}");

            var buildInfo = new DocflowBuildInfo<TDescription>
            {
                Id = package.DcId,
                Type = package.DCType,
                AbonentId = auo.Abonent,
                UserId = auo.User,
                OrganizationId = auo.Org,
                Description = description,
                Documents = UploadDocumentsAndSignatures(package),
                Requisites = docflowRequisites
            };

            // The certificate is attached when either the thumbprint is non-empty or the content
            // has bytes; a null content counts as empty. With neither, Certificate keeps its
            // default.
            if (!string.IsNullOrEmpty(certificateThumbprint) || !(certificateContent ?? new byte[0]).IsNullOrEmpty())
                buildInfo.Certificate = new CertificateInfo(certificateThumbprint, certificateContent);

            // ToArray runs the lazy iterator at once, so the returned object holds a fixed array.
            // Admin entries always come before group entries.
            buildInfo.AdditionalCertificates = GetAdditionalCertificatesOrDefault(adminCertificatesThumbprints, groupCertificatesThumbprints).ToArray();
            return buildInfo;
        }

        /// <summary>
        /// For each document in package order, the document provider is asked for a Document. Then
        /// every signature the package links to that document's Id goes through the signature
        /// provider. A document with no matching signatures gets an empty list.
        /// </summary>
        private List<Document> UploadDocumentsAndSignatures(ExternPackage package)
        {
            var knifDocuments = new List<Document>();
            foreach(ExternPackageDocument externDocument in package.GetDocuments())
            {
                var knifDocument = documentProvider.GetDocument(externDocument);
                var externSignatures = package.FindSignatures(externDocument.Id);
                // ToList makes each signature go through the provider right here, one document at
                // a time, rather than later when the list is read.
                knifDocument.Signatures = externSignatures.Select(s => signatureProvider.GetSignature(s)).ToList();
                knifDocuments.Add(knifDocument);
            }
            return knifDocuments;
        }

        /// <summary>
        /// A null sequence is skipped rather than treated as an error, so passing null for both
        /// yields an empty result. Duplicate thumbprints are kept as separate entries.
        /// </summary>
        private static IEnumerable<AdditionalCertificateInfo> GetAdditionalCertificatesOrDefault(IEnumerable<string> adminCertificatesThumbprints, IEnumerable<string> groupCertificatesThumbprints)
        {
            if(adminCertificatesThumbprints != null)
                foreach(var adminThumbprint in adminCertificatesThumbprints)
                    yield return new AdditionalCertificateInfo(adminThumbprint, CertificateTypesV2.Admin);

            if(groupCertificatesThumbprints != null)
                foreach(var groupThumbprint in groupCertificatesThumbprints)
                    yield return new AdditionalCertificateInfo(groupThumbprint, CertificateTypesV2.UserGroup);
        }

        private readonly IDocumentProvider documentProvider;
        private readonly IExternSignatureProvider signatureProvider;
        private readonly ILog log;
    }
}
