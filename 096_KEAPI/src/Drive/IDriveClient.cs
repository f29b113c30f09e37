/*
 * Uploads sized data to a URI starting at a byte offset, returning a Uri, and downloads data by
 * link.
 */
using System;
using TelnoVik.LIT.KELite.Tools.Data;

namespace KE.API.Drive
{
    public interface IDriveClient
    {
        Uri Upload(IDataWithSize data, Uri uri, string mediaTypeName, long offset);
        IDataWithSize Download(string link);
    }
}
