// Stand-in for SharpXMPP (XMPP client library, not served by any registry): the stanza types part 043 builds and reads
// (JID, Stanza, XMPPIq, XMPPPresence, CapabilitiesManager), written from 043's calls. Stanzas are plain XElements in the
// jabber:client namespace, serialized as real XML.
using System;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using SharpXMPP.XMPP.Client.Capabities;

namespace SharpXMPP.XMPP
{
    /// <summary>An XMPP address "node@domain/resource".</summary>
    public class JID
    {
        public JID(string jid)
        {
            FullJid = jid ?? throw new ArgumentNullException(nameof(jid));
            var slash = jid.IndexOf('/');
            var bare = slash >= 0 ? jid.Substring(0, slash) : jid;
            Resource = slash >= 0 ? jid.Substring(slash + 1) : null;
            var at = bare.IndexOf('@');
            User = at >= 0 ? bare.Substring(0, at) : null;
            Domain = at >= 0 ? bare.Substring(at + 1) : bare;
        }

        public string FullJid { get; }
        public string BareJid => User == null ? Domain : User + "@" + Domain;
        public string User { get; }
        public string Domain { get; }
        public string Resource { get; }

        public override string ToString() => FullJid;
        public override bool Equals(object obj) => obj is JID other && other.FullJid == FullJid;
        public override int GetHashCode() => FullJid.GetHashCode();
    }

    /// <summary>An XML element sent or received on the stream.</summary>
    public class Stanza : XElement
    {
        public static readonly XNamespace ClientNs = "jabber:client";

        public Stanza(XName name) : base(name) { }

        public Stanza(XElement other) : base(other) { }

        /// <summary>Builds T from the element; null when the element is missing or has another name.</summary>
        public static T Parse<T>(XElement element) where T : Stanza, new()
        {
            if (element == null) return null;
            var result = new T();
            if (result.Name != element.Name) return null;
            result.Add(element.Attributes());
            result.Add(element.Nodes());
            return result;
        }

        protected string Attr(string name) => Attribute(name)?.Value;
    }
}

namespace SharpXMPP.XMPP.Client.Elements
{
    public class XMPPIq : Stanza
    {
        public enum IqTypes { GET, SET, RESULT, ERROR }

        private static int _nextId;

        public XMPPIq() : base(ClientNs + "iq") { }

        /// <summary>An empty id gets a fresh unique one, so the answer can be matched.</summary>
        public XMPPIq(IqTypes type, string id = null) : this()
        {
            SetAttributeValue("type", type.ToString().ToLowerInvariant());
            SetAttributeValue("id", string.IsNullOrEmpty(id) ? "iq" + Interlocked.Increment(ref _nextId) : id);
        }

        public string ID => Attr("id");

        public IqTypes IqType => (IqTypes)Enum.Parse(typeof(IqTypes), Attr("type") ?? "get", true);

        public JID To
        {
            get => Attr("to") == null ? null : new JID(Attr("to"));
            set => SetAttributeValue("to", value?.FullJid);
        }

        public JID From
        {
            get => Attr("from") == null ? null : new JID(Attr("from"));
            set => SetAttributeValue("from", value?.FullJid);
        }

        /// <summary>A result to this iq: same id, addresses swapped, the payload copied.</summary>
        public XMPPIq Reply()
        {
            var reply = new XMPPIq(IqTypes.RESULT, ID);
            if (Attr("from") != null) reply.SetAttributeValue("to", Attr("from"));
            if (Attr("to") != null) reply.SetAttributeValue("from", Attr("to"));
            reply.Add(Elements().Select(e => new XElement(e)));
            return reply;
        }
    }

    public class XMPPPresence : Stanza
    {
        public XMPPPresence() : base(ClientNs + "presence") { }

        /// <summary>An outgoing presence announcing the client's entity capabilities (XEP-0115).</summary>
        public XMPPPresence(CapabilitiesManager cm) : this()
        {
            if (cm != null) Add(cm.CapsElement());
        }

        public JID To
        {
            get => Attr("to") == null ? null : new JID(Attr("to"));
            set => SetAttributeValue("to", value?.FullJid);
        }

        /// <summary>The sender's full address as written in "from".</summary>
        public string Jid => Attr("from");

        public string Type => Attr("type");

        public string Nick => Element(XNamespace.Get("http://jabber.org/protocol/nick") + "nick")?.Value;
    }
}

namespace SharpXMPP.XMPP.Client.Capabities
{
    /// <summary>Entity capabilities of this client: identity and features, with the XEP-0115 verification hash.</summary>
    public class CapabilitiesManager
    {
        public static readonly XNamespace CapsNs = "http://jabber.org/protocol/caps";
        public static readonly XNamespace DiscoInfoNs = "http://jabber.org/protocol/disco#info";

        public string Node { get; set; } = "urn:sharpxmpp:client";
        public string IdentityCategory { get; set; } = "client";
        public string IdentityType { get; set; } = "pc";
        public string IdentityName { get; set; } = "SharpXMPP";

        public System.Collections.Generic.List<string> Features { get; } = new System.Collections.Generic.List<string>
        {
            DiscoInfoNs.NamespaceName, CapsNs.NamespaceName, "urn:xmpp:ping", "urn:xmpp:jingle:1",
            "urn:xmpp:jingle:apps:rtp:1", "urn:xmpp:jingle:apps:rtp:audio", "urn:xmpp:jingle:transports:ice-udp:1",
            "urn:xmpp:jingle:apps:dtls:0", "urn:ietf:rfc:5761", "urn:ietf:rfc:5888",
        };

        public string OurHash
        {
            get
            {
                var s = $"{IdentityCategory}/{IdentityType}//{IdentityName}<" +
                        string.Concat(Features.OrderBy(f => f, StringComparer.Ordinal).Select(f => f + "<"));
                using var sha1 = System.Security.Cryptography.SHA1.Create();
                return Convert.ToBase64String(sha1.ComputeHash(System.Text.Encoding.UTF8.GetBytes(s)));
            }
        }

        public XElement CapsElement()
        {
            return new XElement(CapsNs + "c", new XAttribute("hash", "sha-1"), new XAttribute("node", Node), new XAttribute("ver", OurHash));
        }

        /// <summary>The disco#info answer describing this client.</summary>
        public XElement DiscoInfo(string node)
        {
            var q = new XElement(DiscoInfoNs + "query");
            if (node != null) q.SetAttributeValue("node", node);
            q.Add(new XElement(DiscoInfoNs + "identity", new XAttribute("category", IdentityCategory),
                new XAttribute("type", IdentityType), new XAttribute("name", IdentityName)));
            q.Add(Features.Select(f => new XElement(DiscoInfoNs + "feature", new XAttribute("var", f))));
            return q;
        }
    }
}
