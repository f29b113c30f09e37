
namespace Kontur.FormsClassification.FictionTools
{
    public interface IEmptyFilesCache
    {
        string GetEmptyFile(int gfv);
        /// <summary>
        /// Same as GetEmptyFile, but the text starts with an XML declaration.
        /// </summary>
        string GetEmptyFileWithXmlDeclaration(int gfv);
    }
}
