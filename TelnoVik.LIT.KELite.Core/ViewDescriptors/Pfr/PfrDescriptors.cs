// TelnoVik.LIT.KELite.Core.ViewDescriptors.Pfr: the reports to the pension fund as their list shows them.
using System;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.KELite.Tools.Formats.Data;

namespace TelnoVik.LIT.KELite.Core.ViewDescriptors.Pfr
{
    /// <summary>
    /// The columns a list shows for a report to the pension fund, added to those every docflow
    /// shows.
    /// </summary>
    public interface IPfrDCViewDescriptor : IDCViewDescriptor
    {
        string FormName { get; }
        string FormType { get; }
        string CorrectionType { get; }
        string PfrRegistrationNumber { get; }
        /// <summary>The reporting period in the words of the reports; empty when the report names none.</summary>
        string ReportingPeriod { get; }
        /// <summary>
        /// The bounds are taken from the docflow as they are, and either one may be null;
        /// ReportingPeriod is worded only when both are set.
        /// </summary>
        DateTime? ReportingPeriodBegin { get; }
        DateTime? ReportingPeriodEnd { get; }
        /// <summary>The office's UPFR code.</summary>
        string InspectionCode { get; }
        string InspectionTitle { get; }
        string OrganizationInn { get; }
        string OrganizationKpp { get; }
    }

    public class PfrDCViewDescriptor : DCViewDescriptor, IPfrDCViewDescriptor
    {
        /// <summary>
        /// Reads the report's values once. The organization columns come from the report's
        /// pension-fund organization when the docflow has no organization of its own. Sending is
        /// refused while the report is being sent.
        /// </summary>
        public PfrDCViewDescriptor(IPFRReportDC dc) : base(dc)
        {
            FormName = dc.FormName;
            FormType = dc.FormType;
            CorrectionType = dc.CorrectionType;
            PfrRegistrationNumber = dc.PfrRegistrationNumber;
            ReportingPeriodBegin = dc.PeriodOtchStart;
            ReportingPeriodEnd = dc.PeriodOtchFinish;
            // The words are built only when both bounds are known. With only one of them, the
            // column stays empty rather than naming a period with one end missing.
            ReportingPeriod = dc.PeriodOtchStart.HasValue && dc.PeriodOtchFinish.HasValue
                                  ? Gui.PeriodDescriptors.PeriodDescription.GetDescription(new KELiteDatePeriod {Begin = dc.PeriodOtchStart.Value, End = dc.PeriodOtchFinish.Value})
                                  : string.Empty;
            // Only the UPFR code is used here, while the pension fund's letters prefer the
            // office's SubjectId.
            InspectionCode = dc.PfrInspection?.UpfrCode ?? string.Empty;
            InspectionTitle = dc.PfrInspection?.Title ?? string.Empty;
            var pfrOrganization = dc.PfrOrganization;
            // The pension fund's own organization values replace the earlier ones only when the
            // docflow has no organization; otherwise the values from the base constructor are left
            // untouched.
            if (dc.Organization == null && pfrOrganization != null)
            {
                OrganizationTitle = pfrOrganization.Title ?? string.Empty;
                OrganizationInn = pfrOrganization.Inn ?? string.Empty;
                OrganizationKpp = pfrOrganization.Kpp ?? string.Empty;
            }
            // This narrows the base's answer and never widens it: a report in IsSending status
            // cannot be sent again, whatever the base allowed.
            CanSend = CanSend && dc.StatusEnum != PFRReportDCStatus.IsSending;
        }

        public string FormName { get; }
        public string FormType { get; }
        public string CorrectionType { get; }
        public string PfrRegistrationNumber { get; }
        public string ReportingPeriod { get; }
        public DateTime? ReportingPeriodBegin { get; }
        public DateTime? ReportingPeriodEnd { get; }
        public string InspectionCode { get; }
        public string InspectionTitle { get; }
    }

    /// <summary>
    /// Found by DCViewDescriptorFactory under DCType.Pfr; SelectAll keeps only the docflows that
    /// are IPFRReportDC.
    /// </summary>
    public class PfrDescriptorsFactory : DescriptorsFactory<IPFRReportDC>
    {
        public override DCType DCType => DCType.Pfr;

        protected override IDCViewDescriptor CreateDescriptor(IPFRReportDC dc) => new PfrDCViewDescriptor(dc);
    }
}
