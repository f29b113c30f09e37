// TelnoVik.LIT.KELite.Core.ViewDescriptors.Sfr: the reports to the social fund as their list shows them.
using System;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.SfrReport;

namespace TelnoVik.LIT.KELite.Core.ViewDescriptors.Sfr
{
    public interface ISfrReportDCViewDescriptor : IDCViewDescriptor
    {
        string FormName { get; }
        string SfrRegistrationNumber { get; }
        /// <summary>"initial" or "corrective"; empty when the report does not say.</summary>
        string CorrectionType { get; }
        DateTime? BeginPeriod { get; }
        DateTime? EndPeriod { get; }
        /// <summary>The code of the fund's office the report goes to.</summary>
        string InspectionCode { get; }
        string OrganizationInn { get; }
        string OrganizationKpp { get; }
    }

    /// <summary>
    /// Takes the report's columns from the docflow's SfrReportDocument. When the docflow holds
    /// none, the text columns are empty and both period bounds are null.
    /// </summary>
    public class SfrReportDCViewDescriptor : DCViewDescriptor, ISfrReportDCViewDescriptor
    {
        public SfrReportDCViewDescriptor(ISfrReportDC dc) : base(dc)
        {
            var report = dc.FindDocument<SfrReportDocument>();
            FormName = report?.FormName ?? string.Empty;
            SfrRegistrationNumber = report?.SfrRegistrationNumber ?? string.Empty;
            CorrectionType = report?.CorrectionType ?? string.Empty;
            // The bounds are copied as the document gives them, so either may be null even when
            // the document is present.
            BeginPeriod = report?.BeginPeriod;
            EndPeriod = report?.EndPeriod;
            // The code is the office's UPFR code, read from the docflow and not from the report
            // document, so it shows even when there is no document.
            InspectionCode = dc.SfrInspection?.UpfrCode ?? string.Empty;
        }

        public string FormName { get; }
        public string SfrRegistrationNumber { get; }
        public string CorrectionType { get; }
        public DateTime? BeginPeriod { get; }
        public DateTime? EndPeriod { get; }
        public string InspectionCode { get; }
    }

    /// <summary>
    /// Registered under DCType.Sfr; its Create throws ArgumentException for a docflow that is not
    /// an ISfrReportDC.
    /// </summary>
    public class SfrReportDescriptorsFactory : DescriptorsFactory<ISfrReportDC>
    {
        public override DCType DCType => DCType.Sfr;

        protected override IDCViewDescriptor CreateDescriptor(ISfrReportDC dc) => new SfrReportDCViewDescriptor(dc);
    }
}
