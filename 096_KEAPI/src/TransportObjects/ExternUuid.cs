using System;
using System.Xml.Serialization;

namespace KE.API.TransportObjects
{
    /// <summary>
    /// A uuid written as the element's text: &lt;id&gt;urn:uuid:...&lt;/id&gt; or the bare uuid.
    /// </summary>
    [Serializable]
    public class ExternUuid
    {
        public ExternUuid()
        {
        }

        public ExternUuid(Guid value)
        {
            GuidValue = value;
        }

        [XmlText]
        public string Value
        {
            // Writes the plain 36-character form without "urn:uuid:", so a prefix that was read in
            // is not written back.
            get => GuidValue.ToString();
            set => GuidValue = Parse(value);
        }

        [XmlIgnore]
        public Guid GuidValue { get; set; }

        internal static Guid Parse(string value)
        {
            // Null, empty or whitespace text gives Guid.Empty instead of an error.
            if (string.IsNullOrWhiteSpace(value))
                return Guid.Empty;
            value = value.Trim();
            const string prefix = "urn:uuid:";
            // The prefix match ignores case, so "URN:UUID:" is accepted too.
            if (value.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                value = value.Substring(prefix.Length);
            // Any other text throws FormatException. During XmlSerializer reading, that arrives
            // wrapped in InvalidOperationException.
            return Guid.Parse(value);
        }

        /// <summary>
        /// The runtime types must match exactly, so a subclass instance never equals a base
        /// instance with the same guid.
        /// </summary>
        public override bool Equals(object obj) => obj is ExternUuid other && other.GetType() == GetType() && other.GuidValue == GuidValue;
        public override int GetHashCode() => GuidValue.GetHashCode();
        public override string ToString() => GuidValue.ToString();
    }

    /// <summary>
    /// A uuid written in the element's "id" attribute: &lt;abonent id="..."/&gt;.
    /// </summary>
    [Serializable]
    public class ExternUuidInAttribute
    {
        public ExternUuidInAttribute()
        {
        }

        public ExternUuidInAttribute(Guid value)
        {
            GuidValue = value;
        }

        [XmlAttribute("id")]
        public string Value
        {
            get => GuidValue.ToString();
            // Uses ExternUuid's parsing, so the empty-text and prefix rules are the same.
            set => GuidValue = ExternUuid.Parse(value);
        }

        [XmlIgnore]
        public Guid GuidValue { get; set; }

        /// <summary>
        /// Unlike ExternUuid, only the guid is compared; there is no type check.
        /// </summary>
        public override bool Equals(object obj) => obj is ExternUuidInAttribute other && other.GuidValue == GuidValue;
        public override int GetHashCode() => GuidValue.GetHashCode();
        public override string ToString() => GuidValue.ToString();
    }
}
