/*
 * Base for undoable tree edits, with a hook for writing each edit to an XML log.
 */
using System.Xml;

namespace TelnoVik.LIT.DOM
{
    public abstract class Operation
    {
        public abstract void Do();
        public abstract void Undo();

        protected internal void LogToXml(XmlElement xmlElement)
        {
            // The log entry is named after the runtime class and attached before subclasses fill
            // it, so their overrides can use its OwnerDocument.
            var operationXmlElement = xmlElement.OwnerDocument.CreateElement(GetType().Name);
            xmlElement.AppendChild(operationXmlElement);
            FillXmlDescription(operationXmlElement);
        }

        protected virtual void FillXmlDescription(XmlElement xmlElement)
        {
        }
    }
}
