/*
 * Declares filling an object from an XmlElement, and equalizing one object from another instance
 * of type T.
 */
using System.Xml;

namespace Kontur.FormsClassification.FormatsProperties
{
    public interface IInitableFromXml
    {
        void Init(XmlElement element);
    }

    public interface IEqualizeable<in T>
    {
        void Equalize(T instance);
    }
}
