/*
 * Declares uploading decrypted document content and checking that it exists; both calls address it
 * by account, organization, docflow type, docflow id and document id.
 */
namespace Kontur.KELite.Api.Client.V1.DecryptedContents
{
    using System;
    using Accounts;
    using Docflows.POCOs;

    /// <summary>
    /// What DecryptedContentsClient does, as its callers use it.
    /// </summary>
    public interface IDecryptedContentsClient
    {
        void Upload(DecryptedContentDTO decryptedContentDto, IAccountKey accountKey, Guid organizationId, DocflowType docflowType, Guid docflowId, Guid documentId);
        bool Exists(IAccountKey accountKey, Guid organizationId, DocflowType docflowType, Guid docflowId, Guid documentId);
    }
}
