// TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.SfrReport: the docflow of a report to the social fund (СФР), its
// documents and its status as the operator's check and the fund's answers come, each mapped beside its class.
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate.Mapping.ByCode;
using NHibernate.Mapping.ByCode.Conformist;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.UIStatuses;
using TelnoVik.LIT.KELite.Core.Data.Subjects.Sfr;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.KELite.Tools.EnumDescription;
using TelnoVik.LIT.KELite.Tools.Formats.Data;

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.SfrReport
{
    /// <summary>Where a report to the social fund is, in order: its check, its sending and the fund's answers.</summary>
    public enum SfrReportDCStatus
    {
        /// <summary>
        /// Unchecked has the value 0, so a stored Status of 0 reads as Unchecked. The values must
        /// stay in this rising order, because StatusBy compares statuses with &lt; to decide
        /// whether an acknowledgement may raise the status.
        /// </summary>
        [EnumDescription("Не проверен")]
        Unchecked = 0,
        [EnumDescription("Проверяется")]
        Checking = 1,
        [EnumDescription("Проверен, есть ошибки")]
        FormatErrors = 2,
        [EnumDescription("Проверен, есть предупреждения")]
        FormatWarnings = 3,
        [EnumDescription("Проверен, ошибок нет")]
        FormatOk = 4,
        /// <summary>
        /// SubmitedByOperator (5) and InProcessing (6) both show as the same Sent UI status, so the
        /// windows cannot tell them apart.
        /// </summary>
        [EnumDescription("Передан оператору")]
        SubmitedByOperator = 5,
        [EnumDescription("Отправлен в СФР")]
        InProcessing = 6,
        /// <summary>
        /// Recieved is 7, so StatusBy applies an acknowledgement only while the status is 0 to 6.
        /// </summary>
        [EnumDescription("Получен СФР")]
        Recieved = 7,
        /// <summary>
        /// The last four values are the fund's answers. StatusBy sets them whatever the current
        /// status is, so the answer added last decides the status.
        /// </summary>
        [EnumDescription("Принят СФР")]
        Accepted = 8,
        [EnumDescription("Требует уточнения")]
        NotAccepted = 9,
        [EnumDescription("Отказано в приеме")]
        Rejected = 10,
        [EnumDescription("Ошибка доставки")]
        Error = 11
    }

    /// <summary>A report to the social fund: its organization, the report and its status.</summary>
    public interface ISfrReportDC : IDC
    {
        /// <summary>
        /// Hides the Status of IDC with the enum. SfrReportDC implements it explicitly through
        /// StatusEnum.
        /// </summary>
        new SfrReportDCStatus Status { get; }
        SfrInspection SfrInspection { get; }
        /// <summary>The report itself; throws when the docflow has none.</summary>
        SfrReportDocument GetReport();
        /// <summary>
        /// Builds a new array on each read, so changing the array does not change the docflow.
        /// </summary>
        SfrReportAttachmentDocument[] Attachments { get; }
    }

    /// <summary>
    /// The status is stored as an int in the base Status property and read and written as the enum
    /// through StatusEnum.
    /// </summary>
    public class SfrReportDC : DC, ISfrReportDC
    {
        /// <summary>
        /// Hides the base StatusField with one bound to this type. Its type is int because the enum
        /// is stored as its number.
        /// </summary>
        public new static readonly Field StatusField = new Field(typeof(SfrReportDC), nameof(Status), typeof(int));

        /// <summary>
        /// Has an entry for every value of SfrReportDCStatus. Rejected and Error both show as
        /// NotProcessed, and the two sending statuses both show as Sent.
        /// </summary>
        private static readonly Dictionary<SfrReportDCStatus, DCUIStatus> UIStatuses = new Dictionary<SfrReportDCStatus, DCUIStatus>
            {
                {SfrReportDCStatus.Unchecked, CommonDCUIStatuses.New},
                {SfrReportDCStatus.Checking, CommonDCUIStatuses.CheckProcessing},
                {SfrReportDCStatus.FormatErrors, CommonDCUIStatuses.CheckedErrors},
                {SfrReportDCStatus.FormatWarnings, CommonDCUIStatuses.CheckedWarnings},
                {SfrReportDCStatus.FormatOk, CommonDCUIStatuses.CheckedOK},
                {SfrReportDCStatus.SubmitedByOperator, CommonDCUIStatuses.Sent},
                {SfrReportDCStatus.InProcessing, CommonDCUIStatuses.Sent},
                {SfrReportDCStatus.Recieved, CommonDCUIStatuses.Delivered},
                {SfrReportDCStatus.Accepted, CommonDCUIStatuses.Processed},
                {SfrReportDCStatus.NotAccepted, CommonDCUIStatuses.ProcessedWarning},
                {SfrReportDCStatus.Rejected, CommonDCUIStatuses.NotProcessed},
                {SfrReportDCStatus.Error, CommonDCUIStatuses.NotProcessed}
            };

        /// <summary>
        /// Tells this docflow apart from the other report docflows.
        /// </summary>
        public override DCType DCType => DCType.Sfr;

        /// <summary>The fund's office the report goes to.</summary>
        public virtual SfrInspection SfrInspection { get; set; }

        /// <summary>
        /// The casts do no range check. A stored 12 reads as (SfrReportDCStatus)12 without error,
        /// and UIStatus then falls back to New.
        /// </summary>
        public virtual SfrReportDCStatus StatusEnum
        {
            get => (SfrReportDCStatus)Status;
            set => Status = (int)value;
        }

        /// <summary>
        /// Explicit implementation, so only callers holding ISfrReportDC see the enum under the
        /// name Status.
        /// </summary>
        SfrReportDCStatus ISfrReportDC.Status => StatusEnum;

        /// <summary>
        /// Any status value without a dictionary entry shows as New.
        /// </summary>
        public override DCUIStatus UIStatus => UIStatuses.TryGetValue(StatusEnum, out var status) ? status : CommonDCUIStatuses.New;

        /// <summary>
        /// Throws InvalidOperationException, naming the docflow's Id, when FindDocument returns
        /// null.
        /// </summary>
        public virtual SfrReportDocument GetReport() =>
            FindDocument<SfrReportDocument>() ?? throw new InvalidOperationException($"В документообороте {Id} нет отчета");

        public virtual SfrReportAttachmentDocument[] Attachments => FindDocuments<SfrReportAttachmentDocument>().ToArray();

        /// <summary>
        /// Adds the document and moves the status by it: the operator's check, the fund's acknowledgement, protocol
        /// and notices.
        /// </summary>
        public override void AddDocument(Document document)
        {
            // The base call runs first, so if it throws, the status stays as it was.
            base.AddDocument(document);
            var status = StatusBy(document);
            // A null result leaves the status alone. This happens for the report itself,
            // attachments and the refinement notice receipt.
            if (status.HasValue)
                StatusEnum = status.Value;
        }

        private SfrReportDCStatus? StatusBy(Document document)
        {
            switch (document)
            {
            // Error or CheckError gives FormatErrors, and Warning or CheckWarning gives
            // FormatWarnings. Any other check result gives FormatOk. This case applies whatever
            // the current status is.
            case ProviderProtocol protocol:
                return protocol.CheckResult == KELiteCheckResult.Error || protocol.CheckResult == KELiteCheckResult.CheckError ? SfrReportDCStatus.FormatErrors
                       : protocol.CheckResult == KELiteCheckResult.Warning || protocol.CheckResult == KELiteCheckResult.CheckWarning ? SfrReportDCStatus.FormatWarnings
                       : SfrReportDCStatus.FormatOk;
            // The acknowledgement only raises the status. At InProcessing (6) it becomes Recieved
            // (7). At Accepted (8) it returns null, so an acknowledgement that comes late keeps
            // Accepted.
            case SfrReportAcknowledgementDocument _:
                return StatusEnum < SfrReportDCStatus.Recieved ? SfrReportDCStatus.Recieved : (SfrReportDCStatus?)null;
            // Each of these answers sets its status even when a later-ordered status is already
            // set.
            case SfrReportProtocolCheckDocument _:
                return SfrReportDCStatus.Accepted;
            case SfrReportProtocolRefinementNoticeDocument _:
                return SfrReportDCStatus.NotAccepted;
            case SfrReportDeclineNoticeDocument _:
                return SfrReportDCStatus.Rejected;
            case SfrReportImpossibleDeliveryNoticeDocument _:
                return SfrReportDCStatus.Error;
            // Any document type not listed here, including subclasses not named, leaves the status
            // as it is.
            default:
                return null;
            }
        }
    }

    /// <summary>The report itself: the insurer's registration number and the period.</summary>
    public class SfrReportDocument : Document
    {
        /// <summary>
        /// Names the PfrRegistrationNumber property, which the mapping stores in the
        /// SfrRegistrationNumber column.
        /// </summary>
        public static readonly Field PfrRegistrationNumberField = new Field(typeof(SfrReportDocument), nameof(PfrRegistrationNumber), typeof(string));

        public SfrReportDocument()
        {
            // IsInitial, ContentType and UserType are set here, so every new report starts with
            // them before it is filled in.
            IsInitial = true;
            ContentType = ContentType.Standard;
            UserType = "Отчет";
        }

        /// <summary>The version of the report's form (its id in the classification).</summary>
        public virtual int Gfv { get; set; }
        /// <summary>The insurer's registration number in the fund.</summary>
        public virtual string PfrRegistrationNumber { get; set; }
        /// <summary>
        /// Null when the report gives no period bound.
        /// </summary>
        public virtual DateTime? BeginPeriod { get; set; }
        public virtual DateTime? EndPeriod { get; set; }
        /// <summary>"initial" for the first report of the period, "corrective" for a correction.</summary>
        public virtual string CorrectionType { get; set; }

        /// <summary>The registration number under the fund's new name.</summary>
        public virtual string SfrRegistrationNumber => PfrRegistrationNumber;
    }

    /// <summary>A file of the report, or of an answer of the fund (its ParentDocument).</summary>
    public class SfrReportAttachmentDocument : Document
    {
        /// <summary>
        /// Attachments carry no status of their own, and StatusBy ignores them.
        /// </summary>
        public SfrReportAttachmentDocument()
        {
            UserType = "Приложение";
        }
    }

    /// <summary>
    /// Raises the docflow's status to Recieved only when the status is still below it.
    /// </summary>
    public class SfrReportAcknowledgementDocument : Document
    {
        public SfrReportAcknowledgementDocument()
        {
            UserType = "Подтверждение получения";
        }
    }

    /// <summary>
    /// Sets the docflow to Accepted.
    /// </summary>
    public class SfrReportProtocolCheckDocument : Document
    {
        public SfrReportProtocolCheckDocument()
        {
            UserType = "Протокол проверки";
        }
    }

    /// <summary>
    /// Sets the docflow to NotAccepted ("Требует уточнения").
    /// </summary>
    public class SfrReportProtocolRefinementNoticeDocument : Document
    {
        public SfrReportProtocolRefinementNoticeDocument()
        {
            UserType = "Уведомление об устранении ошибок";
        }
    }

    /// <summary>
    /// Not handled by StatusBy, so adding it never moves the status.
    /// </summary>
    public class SfrReportProtocolRefinementNoticeReceiptDocument : Document
    {
        public SfrReportProtocolRefinementNoticeReceiptDocument()
        {
            UserType = "Квитанция о получении уведомления";
        }
    }

    /// <summary>
    /// Sets the docflow to Rejected.
    /// </summary>
    public class SfrReportDeclineNoticeDocument : Document
    {
        public SfrReportDeclineNoticeDocument()
        {
            UserType = "Уведомление об отказе в приеме";
        }
    }

    /// <summary>
    /// Sets the docflow to Error (delivery failed).
    /// </summary>
    public class SfrReportImpossibleDeliveryNoticeDocument : Document
    {
        public SfrReportImpossibleDeliveryNoticeDocument()
        {
            UserType = "Уведомление о невозможности доставки";
        }
    }

    /// <summary>
    /// The discriminator is the class name. SfrInspection is loaded eagerly through the
    /// SfrInspectionId column, so it is available without a later load.
    /// </summary>
    public class SfrReportDCMapping : SubclassMapping<SfrReportDC>
    {
        public SfrReportDCMapping()
        {
            DiscriminatorValue(nameof(SfrReportDC));
            ManyToOne(x => x.SfrInspection, m =>
                {
                    m.Column("SfrInspectionId");
                    m.Lazy(LazyRelation.NoLazy);
                });
        }
    }

    /// <summary>
    /// Each stored property gets an Sfr-prefixed column. SfrRegistrationNumber is computed and has
    /// no column, and its value is kept in the column named SfrRegistrationNumber through
    /// PfrRegistrationNumber.
    /// </summary>
    public class SfrReportDocumentMapping : SubclassMapping<SfrReportDocument>
    {
        public SfrReportDocumentMapping()
        {
            DiscriminatorValue(nameof(SfrReportDocument));
            Property(x => x.PfrRegistrationNumber, m => m.Column("SfrRegistrationNumber"));
            Property(x => x.BeginPeriod, m => m.Column("SfrBeginPeriod"));
            Property(x => x.EndPeriod, m => m.Column("SfrEndPeriod"));
            Property(x => x.CorrectionType, m => m.Column("SfrCorrectionType"));
            Property(x => x.Gfv, m => m.Column("SfrGfv"));
        }
    }

    /// <summary>
    /// The discriminator values are class names, so renaming any of these classes changes the value
    /// written for new rows. Rows stored under the old name then no longer match the class.
    /// </summary>
    public class SfrReportAttachmentDocumentMapping : SubclassMapping<SfrReportAttachmentDocument>
    {
        public SfrReportAttachmentDocumentMapping() => DiscriminatorValue(nameof(SfrReportAttachmentDocument));
    }

    public class SfrReportAcknowledgementDocumentMapping : SubclassMapping<SfrReportAcknowledgementDocument>
    {
        public SfrReportAcknowledgementDocumentMapping() => DiscriminatorValue(nameof(SfrReportAcknowledgementDocument));
    }

    public class SfrReportProtocolCheckDocumentMapping : SubclassMapping<SfrReportProtocolCheckDocument>
    {
        public SfrReportProtocolCheckDocumentMapping() => DiscriminatorValue(nameof(SfrReportProtocolCheckDocument));
    }

    public class SfrReportProtocolRefinementNoticeDocumentMapping : SubclassMapping<SfrReportProtocolRefinementNoticeDocument>
    {
        public SfrReportProtocolRefinementNoticeDocumentMapping() => DiscriminatorValue(nameof(SfrReportProtocolRefinementNoticeDocument));
    }

    public class SfrReportProtocolRefinementNoticeReceiptDocumentMapping : SubclassMapping<SfrReportProtocolRefinementNoticeReceiptDocument>
    {
        public SfrReportProtocolRefinementNoticeReceiptDocumentMapping() => DiscriminatorValue(nameof(SfrReportProtocolRefinementNoticeReceiptDocument));
    }

    public class SfrReportDeclineNoticeDocumentMapping : SubclassMapping<SfrReportDeclineNoticeDocument>
    {
        public SfrReportDeclineNoticeDocumentMapping() => DiscriminatorValue(nameof(SfrReportDeclineNoticeDocument));
    }

    public class SfrReportImpossibleDeliveryNoticeDocumentMapping : SubclassMapping<SfrReportImpossibleDeliveryNoticeDocument>
    {
        public SfrReportImpossibleDeliveryNoticeDocumentMapping() => DiscriminatorValue(nameof(SfrReportImpossibleDeliveryNoticeDocument));
    }
}
