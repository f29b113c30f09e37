// TelnoVik.LIT.KELite.Core.ViewDescriptors.Fss: the reports to the social insurance fund as their list shows them.
using System;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fss;

namespace TelnoVik.LIT.KELite.Core.ViewDescriptors.Fss
{
    public interface IFssDCViewDescriptor : IDCViewDescriptor
    {
        string FormName { get; }
        /// <summary>The registration number in the fund the report was made under (the organization's own when the report has none).</summary>
        string ActualRegistrationNumber { get; }
        string SubordinateCode { get; }
        string NumCorr { get; }
        string ReportingPeriod { get; }
        DateTime BeginPeriod { get; }
        DateTime EndPeriod { get; }
        /// <summary>
        /// OrganizationInn and OrganizationKpp are met by the base descriptor, which takes them
        /// from the docflow's organization, or gives empty strings when it has none.
        /// </summary>
        string OrganizationInn { get; }
        string OrganizationKpp { get; }
    }

    public class FssDCViewDescriptor : DCViewDescriptor, IFssDCViewDescriptor
    {
        public FssDCViewDescriptor(IFssDC dc) : base(dc)
        {
            // The report may be null; then each value below falls back to an empty string or
            // DateTime.MinValue, so the list never gets a null.
            var report = dc.Report;
            FormName = report?.FormName ?? string.Empty;
            // An empty registration number counts as none too: a report with "" takes the
            // organization's number, and with no organization the value is empty.
            ActualRegistrationNumber = !string.IsNullOrEmpty(report?.RegNumber) ? report.RegNumber : dc.Organization?.FssRegNumber ?? string.Empty;
            SubordinateCode = report?.SubordinateCode ?? string.Empty;
            NumCorr = report?.NumCorr ?? string.Empty;
            ReportingPeriod = report?.PeriodDescription ?? string.Empty;
            // DateTime.MinValue marks a report with no period, since these properties cannot hold
            // null.
            BeginPeriod = report?.BeginPeriod ?? DateTime.MinValue;
            EndPeriod = report?.EndPeriod ?? DateTime.MinValue;
        }

        public string FormName { get; }
        public string ActualRegistrationNumber { get; }
        public string SubordinateCode { get; }
        public string NumCorr { get; }
        public string ReportingPeriod { get; }
        public DateTime BeginPeriod { get; }
        public DateTime EndPeriod { get; }
    }

    public class FssDescriptorsFactory : DescriptorsFactory<IFssDC>
    {
        public override DCType DCType => DCType.Fss;

        /// <summary>
        /// The docflow must still be readable here, as the base constructor and this one read all
        /// values at once.
        /// </summary>
        protected override IDCViewDescriptor CreateDescriptor(IFssDC dc) => new FssDCViewDescriptor(dc);
    }
}
