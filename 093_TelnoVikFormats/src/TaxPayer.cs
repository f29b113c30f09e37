/*
 * Describes a taxpayer by FullName, Inn, Kpp and Fio, with value equality over those four fields.
 * The full constructor turns an empty FullName, Kpp or Fio into null, but stores Inn exactly as
 * given. The obsolete shorter constructors chain into it, passing null for the missing Kpp and
 * Fio. In XML, FullName is the element text and the other three are attributes.
 */
using System;
using System.Xml.Serialization;

namespace TelnoVik.Formats
{
    [Serializable]
    public class TaxPayer : IEquatable<TaxPayer>
    {
        [Obsolete("Use constructor with all arguments")]
        public TaxPayer(string fullName, string inn, string kpp)
            : this(fullName, inn, kpp, null)
        {
        }

        [Obsolete("Use constructor with all arguments")]
        public TaxPayer(string fullName, string inn)
            : this(fullName, inn, null)
        {
        }

        public TaxPayer(string fullName, string inn, string kpp, string fio)
        {
            FullName = NullIfEmptyString(fullName);
            // Inn is not normalized, so an empty Inn stays "", and a TaxPayer holding "" is not
            // equal to one holding null.
            Inn = inn;
            Kpp = NullIfEmptyString(kpp);
            Fio = NullIfEmptyString(fio);
        }

        [Obsolete("serialization")]
        public TaxPayer()
        {
        }

        [Usage("dc, display")]
        [XmlText]
        public string FullName { get; set; }

        [XmlAttribute]
        public string Fio { get; set; }

        [Usage("dc, display, logic (выбор УЗ, фильтр организаций")]
        [XmlAttribute]
        public string Inn { get; set; }

        [Usage("dc, display, logic (выбор УЗ, фильтр организаций")]
        [XmlAttribute]
        public string Kpp { get; set; }

        /// <summary>
        /// Compares the same four fields the hash uses, so equal instances hash alike; string
        /// comparison here is ordinal and case-sensitive.
        /// </summary>
        public bool Equals(TaxPayer taxPayer)
        {
            if (taxPayer == null)
                return false;
            if (!Equals(Inn, taxPayer.Inn))
                return false;
            if (!Equals(Kpp, taxPayer.Kpp))
                return false;
            if (!Equals(Fio, taxPayer.Fio))
                return false;
            if (!Equals(FullName, taxPayer.FullName))
                return false;
            return true;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;
            return Equals(obj as TaxPayer);
        }

        public override int GetHashCode()
        {
            int result = FullName == null ? 0 : FullName.GetHashCode();
            result = 29 * result + (Inn == null ? 0 : Inn.GetHashCode());
            result = 29 * result + (Kpp == null ? 0 : Kpp.GetHashCode());
            result = 29 * result + (Fio == null ? 0 : Fio.GetHashCode());
            return result;
        }

        public override string ToString()
        {
            return string.Format("FullName:{0};Inn:{1};Kpp:{2};Fio:{3}.", FullName, Inn, Kpp, Fio);
        }

        private static string NullIfEmptyString(string s)
        {
            return string.IsNullOrEmpty(s) ? null : s;
        }

    }

    /// <summary>
    /// Attaches a free-text note to a member. The TaxPayer properties carry it, and the text is
    /// stored unchanged.
    /// </summary>
    internal class UsageAttribute : Attribute
    {
        public UsageAttribute(string usage)
        {
            Usage = usage;
        }

        public string Usage { get; }
    }
}
