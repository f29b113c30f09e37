// TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns: a tax report's docflow, of the 534 order or an earlier one,
// with its report document, the operator's protocol and the inspection it goes to.
using System;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Base;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.UIStatuses;
using TelnoVik.LIT.KELite.Core.Data.MNSReport;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using NHibernate.Mapping.ByCode.Conformist;

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns
{
    /// <summary>A tax report's docflow.</summary>
    public interface IFnsReportDC : IDC
    {
        Fns534ReportDCStatus Fns534Status { get; }
        /// <summary>The operator's latest protocol of the report; null while the report is not checked.</summary>
        IProviderProtocol ProviderProtocol { get; }
        /// <summary>The report itself; throws when the docflow has none.</summary>
        Report GetReport();
    }

    /// <summary>The root of the tax reports' docflows: the status is kept as the docflow's number (Status).</summary>
    public abstract class FnsReportDC : DC, IFnsReportDC, IOrganizationInspectionSubjectsProvider
    {
        IOrganization IOrganizationInspectionSubjectsProvider.Organization => Organization;

        public static readonly Field Fns534StatusField = new Field(typeof(FnsReportDC), nameof(Status), typeof(int));

        public override DCType DCType => DCType.Fns;

        public virtual Fns534ReportDCStatus Fns534Status
        {
            get => (Fns534ReportDCStatus)Status;
            set => Status = (int)value;
        }

        /// <summary>The inspection the report goes to; null until the report names one.</summary>
        public virtual Inspection Inspection { get; set; }

        public virtual IProviderProtocol ProviderProtocol => this.FindProviderProtocol();

        public virtual Report GetReport() =>
            FindDocument<Report>() ?? throw new InvalidOperationException($"В документообороте {Id} нет отчета");

        public override DCUIStatus UIStatus
        {
            get
            {
                switch (Fns534Status)
                {
                case Fns534ReportDCStatus.New:
                    return CommonDCUIStatuses.New;
                case Fns534ReportDCStatus.InProcessing:
                    return CommonDCUIStatuses.CheckProcessing;
                case Fns534ReportDCStatus.ReadyButInvalid:
                    return CommonDCUIStatuses.CheckedWarnings;
                case Fns534ReportDCStatus.InvalidFormat:
                    return CommonDCUIStatuses.CheckedErrors;
                case Fns534ReportDCStatus.ReadyToSend:
                    return CommonDCUIStatuses.CheckedOK;
                case Fns534ReportDCStatus.Sending:
                    return CommonDCUIStatuses.Sent;
                case Fns534ReportDCStatus.Sent_WorkingOut:
                case Fns534ReportDCStatus.Sent_WaitingProcessingResults:
                    return CommonDCUIStatuses.Delivered;
                case Fns534ReportDCStatus.Accepted_WaitingProtocols:
                    return CommonDCUIStatuses.Processed;
                case Fns534ReportDCStatus.Accepted_CanGetProtocols:
                    return CommonDCUIStatuses.NonFormalProtocol;
                case Fns534ReportDCStatus.Done:
                    return FindLatestDocument<ProcessingResultNegativeDocument>() != null ? CommonDCUIStatuses.ProcessedWarning : CommonDCUIStatuses.NotProcessed;
                default:
                    return CommonDCUIStatuses.NotProcessed;
                }
            }
        }
    }
}

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns
{
    /// <summary>The tax reports' docflows of both orders; each maps itself beside it.</summary>
    public class FnsReportDCMapping : SubclassMapping<FnsReportDC>
    {
        public FnsReportDCMapping()
        {
            Abstract(true);
            DiscriminatorValue(nameof(FnsReportDC));
            ManyToOne(x => x.Inspection, m => m.Column("InspectionId"));
        }
    }
}
