// TelnoVik.LIT.KELite.Core.Files: where the program keeps the files of its documents (a section of the core settings).
namespace TelnoVik.LIT.KELite.Core.Files
{
    public class FileStorageSettings
    {
        /// <summary>The folder of the document files that the database does not hold itself.</summary>
        public string Location { get; set; }

        /// <summary>The largest content (in bytes) the program shows itself; a larger one is opened from a file.</summary>
        public long MaxDisplayableSize { get; set; } = 10 * 1024 * 1024;
    }
}
