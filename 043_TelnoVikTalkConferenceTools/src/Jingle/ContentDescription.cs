/*
 * Holds the parsed form of a Jingle content description: its media, and its payload types with
 * their parameters and feedback entries. Holds as well the XML names and attribute strings for
 * Jingle elements. Each JingleNames property pairs a local name with its namespace, so lookups by
 * these names match on namespace as well as local name.
 */
using System.Xml.Linq;

namespace TelnoVik.Talk.ConferenceTools.Jingle
{
    /// <summary>
    /// One content element's description, as JingleParser builds it from a description element.
    /// </summary>
    public class ContentDescription
    {
        /// <summary>
        /// Read from the description's media attribute, for example "audio".
        /// </summary>
        public string Media { get; set; }

        public DescriptionPayload[] Payloads { get; set; }
    }

    /// <summary>
    /// One payload-type element. Id, Name and Clockrate come from attributes the parser requires.
    /// </summary>
    public class DescriptionPayload
    {
        public int Id { get; set; }
        
        public string Name { get; set; }
        
        public int Clockrate { get; set; }
        
        /// <summary>
        /// Null when the payload-type element has no channels attribute.
        /// </summary>
        public int? Channels { get; set; }

        /// <summary>
        /// Filled from the payload's rtcp-fb child elements.
        /// </summary>
        public RtcpFb[] RtspItems { get; set; }

        /// <summary>
        /// Filled from the payload's parameter child elements, as name and value pairs.
        /// </summary>
        public PayloadParameter[] Parameters { get; set; }
    }
    
    public class RtcpFb
    {
        public string Type { get; set; }
        /// <summary>
        /// Null when the rtcp-fb element has no subtype attribute.
        /// </summary>
        public string SubType { get; set; }
    }

    public class PayloadParameter
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
    /// <summary>
    /// Each property builds a new XName on every read. XName instances are atomized, so comparing
    /// them with == still works.
    /// </summary>
    public static class JingleNames
    {
        public static XName Group => (XNamespace)"urn:xmpp:jingle:apps:grouping:0" + "group";

        public static XName Content => (XNamespace)"urn:xmpp:jingle:1" + "content";

        public static XName Description => (XNamespace)"urn:xmpp:jingle:apps:rtp:1" + "description";
        
        public static XName Transport => (XNamespace)"urn:xmpp:jingle:transports:ice-udp:1" + "transport";
        
        public static XName SctpMap => (XNamespace)"urn:xmpp:jingle:transports:dtls-sctp:1" + "sctpmap";

        public static XName Fingerprint => (XNamespace)"urn:xmpp:jingle:apps:dtls:0" + "fingerprint";

        public static XName PayloadType => (XNamespace)"urn:xmpp:jingle:apps:rtp:1" + "payload-type";
        
        public static XName Candidate => (XNamespace)"urn:xmpp:jingle:transports:ice-udp:1" + "candidate";

        public static XName RtcpMux => (XNamespace)"urn:xmpp:jingle:apps:rtp:1" + "rtcp-mux";
        public static XName RtpHdrext => (XNamespace)"urn:xmpp:jingle:apps:rtp:rtp-hdrext:0" + "rtp-hdrext";

        public static XName SsrcGroup => (XNamespace)"urn:xmpp:jingle:apps:rtp:ssma:0" + "ssrc-group";

        public static XName Source => (XNamespace)"urn:xmpp:jingle:apps:rtp:ssma:0" + "source";

        /// <summary>
        /// The json-message element carries a JSON text body, which
        /// JingleParser.GetSourceFromMessage reads.
        /// </summary>
        public static XName Message => (XNamespace)"http://jitsi.org/jitmeet" + "json-message";

        // Attribute names and values of the Jingle elements (XEP-0166, XEP-0167, XEP-0176, XEP-0320, XEP-0339).
        public const string Creator = "creator";
        public const string Name = "name";
        public const string Value = "value";
        public const string Media = "media";
        public const string SSRC = "ssrc";
        public const string ID = "id";
        public const string ClockRate = "clockrate";
        public const string Channels = "channels";
        public const string Semantics = "semantics";
        public const string URI = "uri";
        public const string Senders = "senders";
        /// <summary>
        /// Both, Initiator, Responder and None are values that the senders attribute can take, not
        /// attribute names.
        /// </summary>
        public const string Both = "both";
        public const string Initiator = "initiator";
        public const string Responder = "responder";
        public const string None = "none";
        public const string Rejected = "rejected";
        public const string Number = "number";
        public const string Protocol = "protocol";
        public const string Streams = "streams";
        public const string Hash = "hash";
        public const string Setup = "setup";
        public const string Foundation = "foundation";
        public const string Component = "component";
        public const string Priority = "priority";
        public const string Port = "port";
        public const string Type = "type";
        public const string Generation = "generation";
        public const string Network = "network";
        public const string TcpType = "tcptype";
        public const string Subtype = "subtype";
    }
}
