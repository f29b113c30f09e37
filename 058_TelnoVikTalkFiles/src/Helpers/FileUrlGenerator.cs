/*
 * Builds file URLs from a key. Path.Combine joins the parts, and backslashes are replaced so that
 * the separators are always forward slashes.
 */
using System.IO;

namespace TelnoVik.Talk.Files.Helpers
{
    public static class FileUrlGenerator
    {
        private const string ApiPref = "/api";
        private const string FilePref = "file";

        public static string CreateRelativeFileUrl(string fileKey)
        {
            // Example: key "abc" gives "/api/file/abc".
            return Path.Combine(ApiPref, FilePref, fileKey).Replace("\\", "/");
        }

        public static string CreateAbsoluteFileUrl(string domainUrl, string fileKey)
        {
            // The scheme is always https, and domainUrl is placed in front of the relative path
            // with no separator added.
            return "https://" + domainUrl + CreateRelativeFileUrl(fileKey);
        }
    }
}
