/*
 * Uploads a package's documents, returning them as ExternDocuments. Also uploads raw content by
 * type, optionally compressed, returning its Uri.
 */
using System.Collections.Generic;
using KE.API.TransportObjects;
using KE.API.TransportObjects.TransportPackage;
using TelnoVik.LIT.KELite.Tools.Data;

namespace KE.API.ExternApiService
{
    public interface IExternApiUploadService
    {
        IList<ExternDocument> UploadDocuments(ExternPackage package);
        System.Uri UploadContent(IDataWithSize data, string type, bool compressWhenSending = false);
    }
}
