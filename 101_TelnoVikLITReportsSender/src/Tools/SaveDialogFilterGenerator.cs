/*
 * Builds file dialog filter strings from a file name's extension and falls back to an all-files
 * filter.
 */
using System.IO;

using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.ReportsSender.Tools
{
    public static class SaveDialogFilterGenerator
    {
        private const string AllFilesFilter = "Все файлы (*.*)|*.*";

        public static string GetFilter(string fileName, string filesGroupName)
        {
            var fileSystemUtils = new FileSystemUtils();
            // Example: "report.xml" with group "XML" yields "XML (*.xml)|*.xml|" followed by the
            // all-files filter. An empty name, or a name without an extension, gets only the
            // all-files filter.
            var processedFileName = fileSystemUtils.ReplaceInvalidFileNameCharsWithUnderscore(fileName);
            if (!string.IsNullOrEmpty(processedFileName))
            {
                var fileExtension = Path.GetExtension(processedFileName);
                if (!string.IsNullOrEmpty(fileExtension))
                    return GetFilterByExtension(fileExtension, filesGroupName);
            }
            return AllFilesFilter;
        }

        public static string GetFilterByExtension(string fileExtension, string filesGroupName)
        {
            if (!string.IsNullOrEmpty(fileExtension))
                return string.Format("{0} (*.{1})|*.{1}|{2}", filesGroupName, fileExtension.TrimStart('.'), AllFilesFilter);
            return AllFilesFilter;
        }
    }
}
