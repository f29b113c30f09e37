// TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport: the docflow of a set of bunches (пачки) sent to the
// pension fund, its status as the fund's answers come, and its mapping on the table of docflows.
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate.Mapping.ByCode;
using NHibernate.Mapping.ByCode.Conformist;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.UIStatuses;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.KELite.Tools.EnumDescription;

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport
{
    /// <summary>Where a report to the pension fund is: its check, its sending and the fund's answers, in that order.</summary>
    public enum PFRReportDCStatus
    {
        [EnumDescription("Не проверен")]
        NotChecked = 0,
        [EnumDescription("Проверяется")]
        IsChecking = 1,
        [EnumDescription("Проверен, есть ошибки")]
        HasErrors = 2,
        [EnumDescription("Проверен, есть предупреждения")]
        HasWarnings = 3,
        [EnumDescription("Проверен, ошибок нет")]
        Correct = 4,
        [EnumDescription("Отправляется")]
        IsSending = 5,
        [EnumDescription("Отправлен")]
        Sent = 6,
        [EnumDescription("Получен ПФР")]
        Received = 7,
        [EnumDescription("Принят ПФР")]
        Recognized = 8,
        [EnumDescription("Не принят ПФР")]
        CannotRecognize = 9,
        [EnumDescription("Ошибка при отправке")]
        Error = 10,
        [EnumDescription("Отказано в приеме")]
        Refused = 11,
        [EnumDescription("Принят, получено подтверждение")]
        Confirmed = 12
    }

    /// <summary>A report to the pension fund: its bunches, the organization and office, and its status.</summary>
    public interface IPFRReportDC : IPfrDC
    {
        PFRReportDCStatus StatusEnum { get; }
        PFRInspection PfrInspection { get; }
        /// <summary>The short names of its bunches' forms ("РСВ-1, АДВ-6-2").</summary>
        string FormName { get; }
        string FormType { get; }
        string CorrectionType { get; }
        DateTime? PeriodOtchStart { get; }
        DateTime? PeriodOtchFinish { get; }
        IPFRBunchDocument[] Bunches { get; }
        IPFRAttachmentDocument[] Attachments { get; }
    }

    public class PFRReportDC : DC, IPFRReportDC
    {
        public new static readonly Field StatusField = new Field(typeof(PFRReportDC), nameof(Status), typeof(int));
        public static readonly Field PfrRegistrationNumberField = new Field(typeof(PFRReportDC), nameof(PfrRegistrationNumber), typeof(string));
        public static readonly Field PeriodOtchStartField = new Field(typeof(PFRReportDC), nameof(PeriodOtchStart), typeof(DateTime));
        public static readonly Field PeriodOtchFinishField = new Field(typeof(PFRReportDC), nameof(PeriodOtchFinish), typeof(DateTime));

        public override DCType DCType => DCType.Pfr;

        public virtual string PfrRegistrationNumber { get; set; }
        public virtual DateTime? PeriodOtchStart { get; set; }
        public virtual DateTime? PeriodOtchFinish { get; set; }
        public virtual string FormName { get; set; }
        public virtual string FormType { get; set; }
        public virtual string CorrectionType { get; set; }
        public virtual PFRInspection PfrInspection { get; set; }
        public virtual PFROrganization PfrOrganizationRecord { get; set; }

        public virtual PFRReportDCStatus StatusEnum
        {
            get => (PFRReportDCStatus)Status;
            set => Status = (int)value;
        }

        public virtual IPFROrganization PfrOrganization => PfrOrganizationRecord;

        public override IAccount Account => PfrOrganizationRecord?.Account ?? base.Account;

        public virtual IPFRBunchDocument[] Bunches => FindDocuments<IPFRBunchDocument>().ToArray();

        public virtual IPFRAttachmentDocument[] Attachments => FindDocuments<IPFRAttachmentDocument>().ToArray();

        public override DCUIStatus UIStatus => UIStatuses.TryGetValue(StatusEnum, out var status) ? status : CommonDCUIStatuses.New;

        private static readonly Dictionary<PFRReportDCStatus, DCUIStatus> UIStatuses = new Dictionary<PFRReportDCStatus, DCUIStatus>
            {
                {PFRReportDCStatus.NotChecked, CommonDCUIStatuses.New},
                {PFRReportDCStatus.IsChecking, CommonDCUIStatuses.CheckProcessing},
                {PFRReportDCStatus.HasErrors, CommonDCUIStatuses.CheckedErrors},
                {PFRReportDCStatus.HasWarnings, CommonDCUIStatuses.CheckedWarnings},
                {PFRReportDCStatus.Correct, CommonDCUIStatuses.CheckedOK},
                {PFRReportDCStatus.IsSending, CommonDCUIStatuses.Sent},
                {PFRReportDCStatus.Sent, CommonDCUIStatuses.Sent},
                {PFRReportDCStatus.Received, CommonDCUIStatuses.Delivered},
                {PFRReportDCStatus.Recognized, CommonDCUIStatuses.Processed},
                {PFRReportDCStatus.Confirmed, CommonDCUIStatuses.Processed},
                {PFRReportDCStatus.CannotRecognize, CommonDCUIStatuses.NotProcessed},
                {PFRReportDCStatus.Refused, CommonDCUIStatuses.NotProcessed},
                {PFRReportDCStatus.Error, CommonDCUIStatuses.NotProcessed}
            };

        /// <summary>
        /// Adds the document and moves the status by it: the checks of the bunches (the worst of those with counts), the
        /// sending error, the fund's acknowledgement, its protocols and notices.
        /// </summary>
        public override void AddDocument(Document document)
        {
            base.AddDocument(document);
            var status = StatusBy(document);
            if (status.HasValue)
                StatusEnum = status.Value;
        }

        private PFRReportDCStatus? StatusBy(Document document)
        {
            switch (document)
            {
            case CheckDocument _:
                var checks = FindDocuments<CheckDocument>().Where(check => check.Errors.HasValue && check.Warnings.HasValue).ToList();
                if (checks.Count == 0)
                    return null;
                return checks.Any(check => check.Errors > 0) ? PFRReportDCStatus.HasErrors
                       : checks.Any(check => check.Warnings > 0) ? PFRReportDCStatus.HasWarnings
                       : PFRReportDCStatus.Correct;
            case PFRSendErrorDocument _:
                return PFRReportDCStatus.Error;
            case PFRReportAcknowledgementDocument _:
            case PFRReportAcknowledgementDocumentV2 _:
                return StatusEnum < PFRReportDCStatus.Received ? PFRReportDCStatus.Received : (PFRReportDCStatus?)null;
            case PFRReportProtocolDocument protocol:
                return protocol.Accepted ? PFRReportDCStatus.Recognized : PFRReportDCStatus.CannotRecognize;
            case PFRReportProtocolCheckDocument protocolCheck:
                return protocolCheck.Accepted ? PFRReportDCStatus.Confirmed : PFRReportDCStatus.CannotRecognize;
            case PFRReportProtocolRefinementNoticeDocument _:
                return PFRReportDCStatus.CannotRecognize;
            case PFRReportDeclineNoticeDocument _:
                return PFRReportDCStatus.Refused;
            default:
                return null;
            }
        }
    }

    public class PFRReportDCMapping : SubclassMapping<PFRReportDC>
    {
        public PFRReportDCMapping()
        {
            DiscriminatorValue(nameof(PFRReportDC));
            Property(x => x.PfrRegistrationNumber);
            Property(x => x.PeriodOtchStart);
            Property(x => x.PeriodOtchFinish);
            Property(x => x.FormName);
            Property(x => x.FormType);
            Property(x => x.CorrectionType);
            ManyToOne(x => x.PfrInspection, m =>
                {
                    m.Column("PfrInspectionId");
                    m.Lazy(LazyRelation.NoLazy);
                });
            ManyToOne(x => x.PfrOrganizationRecord, m =>
                {
                    m.Column("PfrOrganizationId");
                    m.Lazy(LazyRelation.NoLazy);
                });
        }
    }
}

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport
{
    public static class PfrOrganizationExtensions
    {
        /// <summary>The id the reporting service gives the insurer's organization (the one its docflows are kept under).</summary>
        public static Guid GetOrganizationId(this IPFROrganization pfrOrganization) =>
            (pfrOrganization ?? throw new ArgumentNullException(nameof(pfrOrganization))).OrganizationId;
    }
}

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport
{
    /// <summary>What the adding window does with an error of adding a report to the pension fund (the program's window says).</summary>
    public interface IPfrAddDocumentErrorHandler
    {
        /// <returns>True when the error is dealt with.</returns>
        bool Handle(IPFRReportDC pfrReportDc, Tool.AddDocumentWrapping.AddDocumentException exception, bool isFirstAttempt, IPfrCore pfrCore);
    }

    /// <summary>What the adding window does with a warning of adding a report to the pension fund (the program's window says).</summary>
    public interface IPfrAddDocumentWarningHandler
    {
        /// <returns>True when the warning is dealt with.</returns>
        bool Handle(IPFRReportDC pfrReportDc, Tool.AddDocumentWrapping.AddDocumentException exception, bool isFirstAttempt, IPfrCore pfrCore);
    }
}
