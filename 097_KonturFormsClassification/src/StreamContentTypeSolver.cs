using System.IO;
using System.Xml;

namespace Kontur.FormsClassification
{
    /// <summary>
    /// Определяет тип содержимого по данным из потока
    /// </summary>
    public static class StreamContentTypeSolver
    {
        /// <summary>
        /// No XmlResolver is set, so external DTDs and entities are not fetched while probing the
        /// stream.
        /// </summary>
        private static readonly XmlReaderSettings xmlReaderSettings = new XmlReaderSettings
        {
            ProhibitDtd = false, XmlResolver = null
        };

        /// <summary>
        /// Определяет тип содержимого в потоке
        /// </summary>
        /// <param name="data">Поток с данными</param>
        /// <returns>Content-type</returns>
        public static ContentType Solve(Stream data)
        {
            try
            {
                // Reading starts from the beginning whatever the caller's position, and the
                // finally block rewinds again so the caller can re-read the whole stream.
                data.Seek(0, SeekOrigin.Begin);
                // Only the first node is read; well-formedness of the rest of the document is not
                // checked.
                XmlReader.Create(new StreamReader(data, true), xmlReaderSettings).Read();

                return ContentType.Xml;
            }
            catch (XmlException)
            {
                // Only XmlException means "not XML"; other errors, such as a non-seekable stream,
                // propagate.
                return ContentType.Unknown; 
            }
            finally
            {
                data.Seek(0, SeekOrigin.Begin);
            }
        }

    }
}
