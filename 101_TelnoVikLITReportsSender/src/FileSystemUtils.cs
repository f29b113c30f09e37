using System.IO;
using System.Linq;

namespace TelnoVik.LIT.ReportsSender
{
    public class FileSystemUtils
    {
        /// <summary>
        /// Replaces every character that a file name may not hold, on this system or on Windows,
        /// with '_', e.g. "Отчет 1/2: итог" gives "Отчет 1_2_ итог". Null and empty stay as they are.
        /// </summary>
        public string ReplaceInvalidFileNameCharsWithUnderscore(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return fileName;
            return new string(fileName.Select(c => invalidFileNameChars.Contains(c) ? '_' : c).ToArray());
        }

        private static readonly char[] invalidFileNameChars = Path.GetInvalidFileNameChars().Union("<>:\"/\\|?*").ToArray();
    }
}
