/*
 * Shared base for readers that pull properties out of a text stream. It wraps the caller's stream
 * in a StreamReader with the given encoding and reports that encoding as both encoding estimates.
 * Subclasses implement ReadAllProperties and ReaderType.
 */
using System.Globalization;
using System.IO;
using System.Text;

namespace Kontur.FormsClassification.Resolver.FileReaders
{
    internal abstract class BaseFileReader<TProperties> : IFileReader<TProperties>, IFileReaderInfo
    {
        protected readonly CultureInfo RussianCulture = new CultureInfo("ru-RU");
        /// <summary>
        /// Upper bound on how many lines a subclass reads in one ReadAllProperties call.
        /// </summary>
        protected const int ReadInstanceCount = 256;

        protected BaseFileReader(Stream stream, Encoding encoding, IClassification classification)
        {
            this.classification = classification;
            // Byte-order-mark detection is off, so CurrentEncoding stays the encoding passed in.
            StreamReader = new StreamReader(stream, encoding, false);
        }

        protected readonly IClassification classification;
        protected readonly StreamReader StreamReader;

        public virtual Encoding EstimatedEncoding => StreamReader.CurrentEncoding;
        public virtual Encoding XmlDeclarationEncoding => StreamReader.CurrentEncoding;

        public abstract TProperties ReadAllProperties();

        public abstract ReaderType ReaderType { get; }
    }
}
