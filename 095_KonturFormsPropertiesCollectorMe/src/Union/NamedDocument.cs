using System.Xml.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Union
{
    /// <summary>
    ///     Документ со связанным с ним именем
    /// </summary>
    public class NamedDocument
    {
        /// <summary>
        ///     Создать новый экземпляр
        /// </summary>
        /// <param name="document">Документ</param>
        /// <param name="name">Имя документа</param>
        public NamedDocument(XDocument document, string name)
        {
            // The name is written into merged rules as a source comment.
            Document = document;
            Name = name;
        }

        /// <summary>
        ///     Имя документа
        /// </summary>
        public string Name { get; }

        /// <summary>
        ///     Документ
        /// </summary>
        public XDocument Document { get; }
    }
}
