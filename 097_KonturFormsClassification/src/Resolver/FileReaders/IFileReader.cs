/*
 * Declares the reader kinds and two internal contracts: reading all properties as TProperties, and
 * exposing a reader's encodings and ReaderType.
 */
using System.Text;

namespace Kontur.FormsClassification.Resolver.FileReaders
{
    public enum ReaderType
    {
        XmlFileReader,
        Format3TxtFileReader,
        StringsTxtFileReader
    }

    internal interface IFileReader<out TProperties>
    {
        TProperties ReadAllProperties();
    }

    internal interface IFileReaderInfo
    {
        Encoding EstimatedEncoding { get; }
        Encoding XmlDeclarationEncoding { get; }
        ReaderType ReaderType { get; }
    }
}
