/*
 * Describes a docflow by id, type and link, serialized as the XML element 'docflow', with value
 * equality over those three members.
 */
using System;
using System.Xml.Serialization;

using KE.API.Tools.Http.Xml;


namespace KE.API.TransportObjects
{
    [Serializable, XmlRoot("docflow")]
    public class ExternDocFlowInfo
    {
        /// <summary>
        /// Идентификатор документооборота
        /// </summary>
        [XmlElement("id")]
        public ExternUuid Id { get; set; }

        /// <summary>
        /// Тип документооборота
        /// </summary>
        [XmlElement("type")]
        public ExternDocFlowEnum Type { get; set; }

        /// <summary>
        /// Ссылка на ресурс документооборота
        /// </summary>
        [XmlElement("link")]
        public Link Link { get; set; }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact runtime type match is required, so a derived-type instance never equals a
            // base-type one.
            if (obj.GetType() != GetType()) return false;
            return Equals((ExternDocFlowInfo)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Null id or link contributes 0, and the 397 multiplier mixes the parts in order;
                // unchecked lets the multiplication wrap on overflow instead of throwing.
                var hashCode = (Id != null ? Id.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (int)Type;
                hashCode = (hashCode * 397) ^ (Link != null ? Link.GetHashCode() : 0);
                return hashCode;
            }
        }

        protected bool Equals(ExternDocFlowInfo other)
        {
            // Uses static object.Equals, so two null ids or links count as equal, and non-null
            // ones defer to their own Equals.
            return Equals(Id, other.Id) && Type == other.Type && Equals(Link, other.Link);
        }
    }
}
