using System;
using System.Xml.Serialization;
using TelnoVik.LIT.DOM.Documents.PFR;

namespace TelnoVik.Formats
{
    /// <summary>
    /// Reporting period of a document, from its first to its last day. Made from two dates, from a period
    /// of the classification, or from a PFR report's reporting period.
    /// </summary>
    [Serializable]
    public class DatePeriod : IEquatable<DatePeriod>
    {
        [Obsolete("serialization")]
        public DatePeriod()
        {
        }

        public DatePeriod(DateTime begin, DateTime end)
        {
            if (begin > end)
                throw new ArgumentException("'end' must be greater than 'begin'");
            Begin = begin;
            End = end;
        }

        public DatePeriod(Kontur.FormsClassification.DatePeriod datePeriod)
            : this(datePeriod.Begin, datePeriod.End)
        {
        }

        public DatePeriod(ReportingPeriod reportingPeriod)
            : this(reportingPeriod.Begin, reportingPeriod.End)
        {
        }

        [XmlAttribute]
        public DateTime Begin { get; set; }

        [XmlAttribute]
        public DateTime End { get; set; }

        public bool Equals(DatePeriod other) => !ReferenceEquals(other, null) && other.Begin == Begin && other.End == End;

        public override bool Equals(object obj) => Equals(obj as DatePeriod);

        public override int GetHashCode()
        {
            unchecked
            {
                return (Begin.GetHashCode() * 397) ^ End.GetHashCode();
            }
        }

        public override string ToString() => $"Begin:{Begin:d};End:{End:d}.";
    }
}
