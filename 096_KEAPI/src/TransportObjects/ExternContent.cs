/*
 * Base for XML content that carries inline bytes as a Base64 'data' element.
 */
using System.Xml.Serialization;

namespace KE.API.TransportObjects
{
    public abstract class ExternContent
    {
        [XmlElement("data", DataType = "base64Binary")]
        public byte[] Data { get; set; }
    }
}
