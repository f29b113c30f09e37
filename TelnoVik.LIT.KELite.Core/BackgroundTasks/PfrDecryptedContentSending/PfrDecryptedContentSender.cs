/*
 * Uploads a received document's content to the service's drive and registers it as the decrypted
 * content of that document in its docflow. Then it sets the document's sent sign in the database
 * and on the passed object. The steps depend on each other in order: the drive record gives the
 * upload address, and the upload must finish before the service is told the content's URI. If any
 * call throws, nothing after it runs, so the sign is not set.
 */
using System;
using System.Net;
using Kontur.KELite.Api.Client;
using Kontur.KELite.Api.Client.V1.DecryptedContents;
using Kontur.KELite.Api.Client.V1.Docflows.POCOs;
using Kontur.KELite.Api.Client.V1.Drive.POCOs;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Docflows.Models;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.KELiteApi;
using TelnoVik.LIT.KELite.Core.Service.NH;

namespace TelnoVik.LIT.KELite.Core.BackgroundTasks.PfrDecryptedContentSending
{
    /// <summary>Gives the service the decrypted content of a pension fund document the program got, so that the web version shows it.</summary>
    public interface IPfrDecryptedContentSender
    {
        void SendFor(IHasDecryptedContentSentSign document, IAccount account, Guid organizationId, IPfrDC dc);
    }

    /// <summary>
    /// Uploads the document's content (as the program keeps it, decrypted) to the service's drive, tells the service
    /// where the decrypted content of the docflow's document is, and marks the document as sent in the database.
    /// </summary>
    public class PfrDecryptedContentSender : IPfrDecryptedContentSender
    {
        private readonly IKELiteApiClientFactory clientFactory;
        private readonly ISessionContainerFactory sessionContainerFactory;

        public PfrDecryptedContentSender(IKELiteApiClientFactory clientFactory, ISessionContainerFactory sessionContainerFactory)
        {
            this.clientFactory = clientFactory ?? throw new ArgumentNullException(nameof(clientFactory));
            this.sessionContainerFactory = sessionContainerFactory ?? throw new ArgumentNullException(nameof(sessionContainerFactory));
        }

        public void SendFor(IHasDecryptedContentSentSign document, IAccount account, Guid organizationId, IPfrDC dc)
        {
            // The document must also be an IDocument, because its Id, FileName and content are
            // needed; this is checked before the null checks of the other arguments.
            var content = document as IDocument ?? throw new ArgumentException("Документ без содержимого", nameof(document));
            if (account == null) throw new ArgumentNullException(nameof(account));
            if (dc == null) throw new ArgumentNullException(nameof(dc));
            var client = clientFactory.CreateFor(account).V1;
            // The drive record is keyed by the document's own Id. It returns both PartsUploadUri,
            // where the bytes go, and UploadedContentUri, which is passed on to the service.
            var drive = client.DriveInformationClient.CreateDriveInformation(account.GetAccountKey(),
                                                                             new DriveInformationRequestDTO {ContentDriveId = content.Id, ContentType = "application/octet-stream"});
            using (var web = new WebClient {Proxy = WebRequest.DefaultWebProxy})
                web.UploadData(drive.UploadInformation.PartsUploadUri, "PUT", content.GetContent());
            // The docflow type is looked up from dc.DCType, and the content is tied to the
            // organization, the docflow's Id and the document's Id.
            client.DecryptedContentsClient.Upload(new DecryptedContentDTO {FileName = content.FileName, DecryptedContentUri = drive.UploadedContentUri},
                                                  account.GetAccountKey(), organizationId, new DocflowType(KELiteDocflowTypes.Find(dc.DCType)), dc.Id, content.Id);
            using (var sessionContainer = sessionContainerFactory.GetSessionCommitedContainer())
            {
                var nhibernateService = sessionContainer.Get<INHibernateService>();
                // The record is read again in its own committed session. When no Document has this
                // Id, or the stored one has no sent sign, the database is left as it is.
                if (nhibernateService.Get<Document>(content.Id) is IHasDecryptedContentSentSign stored)
                {
                    stored.HasDecryptedContentSent = true;
                    nhibernateService.SaveOrUpdate(stored);
                }
            }
            // Set on the caller's object as well, even when no stored record was updated, so the
            // caller sees the sign without reloading.
            document.HasDecryptedContentSent = true;
        }
    }
}
