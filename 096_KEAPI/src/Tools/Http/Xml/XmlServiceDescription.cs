using System;
using System.Linq;
using System.Xml.Serialization;

namespace KE.API.Tools.Http.Xml
{
    /// <summary>
    /// A link of an XML service description or resource: &lt;link rel="..." href="..." templated="true"/&gt;.
    /// </summary>
    [Serializable]
    public class Link
    {
        [XmlAttribute("rel")]
        public string Relation { get; set; }

        [XmlAttribute("href")]
        public string HRef { get; set; }

        /// <summary>The href is an URI template with {placeholders}.</summary>
        [XmlAttribute("templated")]
        public bool Templated { get; set; }

        public override bool Equals(object obj) =>
            obj is Link other && other.Relation == Relation && other.HRef == HRef && other.Templated == Templated;

        public override int GetHashCode() => ((Relation?.GetHashCode() ?? 0) * 397) ^ (HRef?.GetHashCode() ?? 0);

        public override string ToString() => $"{Relation}: {HRef}";
    }

    /// <summary>
    /// An XML service description: a list of links, looked up by relation (and by whether the link is a template).
    /// </summary>
    [Serializable]
    [XmlRoot("links")]
    public class XmlServiceDescription : IXmlServiceDescription
    {
        [XmlElement("link")]
        public Link[] Links { get; set; } = new Link[0];

        public Uri GetUri(string relation, bool template = false) => new Uri(GetLinkHref(relation, template));

        public string GetLinkHref(string relation, bool template = false) => GetLink(relation, template).HRef;

        public Link GetLink(string relation, bool template = false)
        {
            var link = FindLink(relation, template);
            if (link == null)
                throw new ServiceDescriptionException(new InvalidOperationException($"В описании сервиса нет ссылки '{relation}'" + (template ? " (шаблон)" : "")));
            return link;
        }

        public Link FindLink(string relation, bool template = false) =>
            Links?.FirstOrDefault(l => l.Relation == relation && l.Templated == template);
    }
}
