/*
 * Downloads a URL's content, by default in chunks of 4194304 bytes (4 × 1024 × 1024).
 */
using TelnoVik.LIT.KELite.Tools.Data;

// ReSharper disable once CheckNamespace
namespace KE.API.Tools.Http
{
    public interface IHttpDownloadService
    {
        IDataWithSize DownloadContent(string url, int chunkSize = 4194304);
    }
}
