/*
 * XML reference to an entity, whose id is written as an attribute and not as an element.
 */
using System.Xml.Serialization;

namespace KE.API.AbonentsService
{
    public class IdInfo
    {
        public IdInfo()
        {
        }

        public IdInfo(string id)
        {
            Id = id;
        }

        [XmlAttribute("id")]
        public string Id { get; set; }
    }
}
