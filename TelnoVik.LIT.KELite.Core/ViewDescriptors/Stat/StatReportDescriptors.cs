// TelnoVik.LIT.KELite.Core.ViewDescriptors.Stat: the statistics reports as their list shows them.
using System;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.StatReport;

namespace TelnoVik.LIT.KELite.Core.ViewDescriptors.Stat
{
    public interface IStatReportDCViewDescriptor : IDCViewDescriptor
    {
        string FormName { get; }
        string Okpo { get; }
        /// <summary>
        /// These are not nullable: a report without its document shows DateTime.MinValue for both
        /// bounds.
        /// </summary>
        DateTime BeginPeriod { get; }
        DateTime EndPeriod { get; }
        /// <summary>The code of the office the report went to.</summary>
        string InspectionCode { get; }
        /// <summary>The code of the office the organization reports to (before the report is sent).</summary>
        string OrgStatInspection { get; }
        string OrganizationInn { get; }
        string OrganizationKpp { get; }
    }

    public class StatReportDCViewDescriptor : DCViewDescriptor, IStatReportDCViewDescriptor
    {
        public StatReportDCViewDescriptor(IStatReportDC dc) : base(dc)
        {
            // The document is looked up once, and every column that comes from it falls back when
            // it is null.
            var report = dc.FindDocument<StatReportDocument>();
            FormName = report?.FormName ?? string.Empty;
            // OKPO prefers the report's own value, then the organization's, then an empty string.
            Okpo = report?.Okpo ?? dc.Organization?.Okpo ?? string.Empty;
            // With no StatReportDocument both bounds are DateTime.MinValue, because these columns
            // cannot hold null.
            BeginPeriod = report?.BeginPeriod ?? DateTime.MinValue;
            EndPeriod = report?.EndPeriod ?? DateTime.MinValue;
            // InspectionCode is the TOGS code of the office named on the docflow.
            // OrgStatInspection is the organization's own setting, so the two are read from
            // different places.
            InspectionCode = dc.StatInspection?.TogsCode ?? string.Empty;
            OrgStatInspection = dc.Organization?.StatInspection ?? string.Empty;
        }

        public string FormName { get; }
        public string Okpo { get; }
        public DateTime BeginPeriod { get; }
        public DateTime EndPeriod { get; }
        public string InspectionCode { get; }
        public string OrgStatInspection { get; }
    }

    /// <summary>
    /// Registered under DCType.Stat; SelectAll drops any docflow of that kind that is not an
    /// IStatReportDC.
    /// </summary>
    public class StatReportDescriptorsFactory : DescriptorsFactory<IStatReportDC>
    {
        public override DCType DCType => DCType.Stat;

        protected override IDCViewDescriptor CreateDescriptor(IStatReportDC dc) => new StatReportDCViewDescriptor(dc);
    }
}
