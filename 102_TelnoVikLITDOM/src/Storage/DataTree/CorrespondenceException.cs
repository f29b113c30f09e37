/*
 * Exception that carries the data element with no matching node in the schema description, and
 * puts the element's local name in its message.
 */
namespace TelnoVik.LIT.DOM.Storage.DataTree
{
    using System;

    public class CorrespondenceException : Exception
    {
        public CorrespondenceException(DataXmlElement wrongElement)
            : base("Попытка добавить в данные несуществующий в описании узел '" + wrongElement.LocalName + "'")
        {
            WrongElement = wrongElement;
        }

        public DataXmlElement WrongElement { get; }
    }
}
