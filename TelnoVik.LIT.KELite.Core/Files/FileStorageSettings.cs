// TelnoVik.LIT.KELite.Core.Files: where the program keeps the files of its documents (a section of the core settings).
namespace TelnoVik.LIT.KELite.Core.Files
{
    public class FileStorageSettings
    {
        /// <summary>The folder of the document files that the database does not hold itself.</summary>
        public string Location { get; set; }
    }
}
