/*
 * Keeps separate save and export names and adds a requested extension only when the name lacks
 * one.
 */
using System.IO;

namespace TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations
{
    public class FilenameInfo
    {
        private readonly string saveFilename;
        private readonly string exportFilename;

        public FilenameInfo(string filename)
            : this(filename, filename)
        {
        }

        public FilenameInfo(string saveFilename, string exportFilename)
        {
            this.saveFilename = saveFilename;
            this.exportFilename = exportFilename;
        }

        public string GetSaveFilename(string extension = "") => GetFilename(saveFilename, extension);

        public string GetExportFilename(string extension = "") => GetFilename(exportFilename, extension);

        /// <summary>
        /// Null gives false, and a name ending in an apostrophe counts as having no extension:
        /// "report.xml" is true, "report" false.
        /// </summary>
        public static bool HasExtension(string filename) =>
            filename != null &&
            !filename.EndsWith("'") &&
            Path.GetExtension(filename) != string.Empty;

        /// <summary>
        /// For "report", GetSaveFilename("xml") gives "report.xml"; "report.txt" and an empty
        /// extension both leave the name unchanged.
        /// </summary>
        private string GetFilename(string filename, string extension) =>
            HasExtension(filename) || string.IsNullOrEmpty(extension) ? filename : filename + "." + extension;
    }
}
