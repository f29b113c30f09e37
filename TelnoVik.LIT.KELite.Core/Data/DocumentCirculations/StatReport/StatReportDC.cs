// TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.StatReport: the docflow of a report to the statistics office
// (Росстат), the office, the documents and the status as the operator's check and the office's answers come, each
// mapped beside its class.
using System;
using System.Collections.Generic;
using NHibernate.Mapping.ByCode;
using NHibernate.Mapping.ByCode.Conformist;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.UIStatuses;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.KELite.Tools.EnumDescription;
using TelnoVik.LIT.KELite.Tools.Formats.Data;

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.StatReport
{
    /// <summary>
    /// Where a statistics report is, in order (the windows compare statuses by it): its check, its sending, the
    /// office's receipt and protocol. The search names some statuses in words of their own.
    /// </summary>
    public enum StatReportDCStatus
    {
        /// <summary>
        /// New is 0, so a stored Status of 0 reads as New.
        /// </summary>
        [EnumDescription("Не проверен")]
        New = 0,
        [EnumDescription("Проверен, есть ошибки")]
        Errors = 1,
        /// <summary>
        /// An alias shares its number with the primary name. A status stored through SendingFailed
        /// reads back equal to Errors and finds the Errors entry in UIStatuses.
        /// </summary>
        [EnumDescription("Проверен, есть ошибки")]
        SendingFailed = Errors,
        [EnumDescription("Проверен, есть предупреждения")]
        Warnings = 2,
        /// <summary>
        /// Registered is an alias of Warnings (2), with the same description and UI status.
        /// </summary>
        [EnumDescription("Проверен, есть предупреждения")]
        Registered = Warnings,
        [EnumDescription("Проверен, ошибок нет")]
        CheckedOK = 3,
        /// <summary>
        /// Checked is an alias of CheckedOK (3).
        /// </summary>
        [EnumDescription("Проверен, ошибок нет")]
        Checked = CheckedOK,
        /// <summary>
        /// Sent is 4. A date confirmation raises the status to Sent only from New, Errors, Warnings
        /// or CheckedOK.
        /// </summary>
        [EnumDescription("Отправлен")]
        Sent = 4,
        /// <summary>The office could not take the report when it came.</summary>
        [EnumDescription("Ошибка при получении")]
        Treatment = 5,
        /// <summary>
        /// Canceled is an alias of Treatment (5). Because 5 is below Delivered (6), a delivery
        /// notification still moves a Treatment status to Delivered.
        /// </summary>
        [EnumDescription("Ошибка при получении")]
        Canceled = Treatment,
        /// <summary>
        /// Delivered is 6. A delivery notification applies only while the status is 0 to 5.
        /// </summary>
        [EnumDescription("Получен")]
        Delivered = 6,
        [EnumDescription("Получен")]
        Received = Delivered,
        /// <summary>
        /// Processed and its alias Approved (7) are set by any of the three positive protocols.
        /// </summary>
        [EnumDescription("Принят")]
        Processed = 7,
        [EnumDescription("Принят")]
        Approved = Processed,
        /// <summary>
        /// NotProcessed is the highest value, 8. StatusBy sets it from an error protocol whatever
        /// the current status is.
        /// </summary>
        [EnumDescription("Не принят")]
        NotProcessed = 8,
        [EnumDescription("Не принят")]
        Rejected = NotProcessed
    }

    /// <summary>A statistics report: its organization, the report and its status.</summary>
    public interface IStatReportDC : IDC
    {
        /// <summary>
        /// Hides the Status of IDC with the enum. StatReportDC implements it explicitly through
        /// StatusEnum.
        /// </summary>
        new StatReportDCStatus Status { get; }
        StatInspection StatInspection { get; }
        /// <summary>The report itself; throws when the docflow has none.</summary>
        StatReportDocument GetReport();
    }

    /// <summary>A protocol of the office that did not take the report in.</summary>
    public interface IStatReportErrorProtocolDocument : IDocument
    {
        /// <summary>The protocol's name as the windows give it to the user.</summary>
        new string UserType { get; }
    }

    /// <summary>A statistics office (ТОГС) reports go to.</summary>
    public class StatInspection : Inspection
    {
        /// <summary>
        /// Field over TogsCode, stored under the mapping's default column name.
        /// </summary>
        public static readonly Field TogsCodeField = new Field(typeof(StatInspection), nameof(TogsCode), typeof(string));

        public virtual string TogsCode { get; set; }
    }

    /// <summary>
    /// The status is stored as an int in the base Status property and read and written as the enum
    /// through StatusEnum.
    /// </summary>
    public class StatReportDC : DC, IStatReportDC
    {
        /// <summary>
        /// Hides the base StatusField with one bound to this type, typed int like the stored
        /// number.
        /// </summary>
        public new static readonly Field StatusField = new Field(typeof(StatReportDC), nameof(Status), typeof(int));

        /// <summary>
        /// The keys are primary names only, but aliases share their values. Approved (7) therefore
        /// finds the Processed entry. Treatment and NotProcessed both show as NotProcessed.
        /// </summary>
        private static readonly Dictionary<StatReportDCStatus, DCUIStatus> UIStatuses = new Dictionary<StatReportDCStatus, DCUIStatus>
            {
                {StatReportDCStatus.New, CommonDCUIStatuses.New},
                {StatReportDCStatus.Errors, CommonDCUIStatuses.CheckedErrors},
                {StatReportDCStatus.Warnings, CommonDCUIStatuses.CheckedWarnings},
                {StatReportDCStatus.CheckedOK, CommonDCUIStatuses.CheckedOK},
                {StatReportDCStatus.Sent, CommonDCUIStatuses.Sent},
                {StatReportDCStatus.Treatment, CommonDCUIStatuses.NotProcessed},
                {StatReportDCStatus.Delivered, CommonDCUIStatuses.Delivered},
                {StatReportDCStatus.Processed, CommonDCUIStatuses.Processed},
                {StatReportDCStatus.NotProcessed, CommonDCUIStatuses.NotProcessed}
            };

        /// <summary>
        /// Tells this docflow apart from the other report docflows.
        /// </summary>
        public override DCType DCType => DCType.Stat;

        /// <summary>
        /// The statistics office the report goes to, loaded eagerly through StatInspectionId.
        /// </summary>
        public virtual StatInspection StatInspection { get; set; }

        /// <summary>
        /// The casts do no range check. A stored 9 reads as (StatReportDCStatus)9 and shows as New
        /// through the UIStatus fallback.
        /// </summary>
        public virtual StatReportDCStatus StatusEnum
        {
            get => (StatReportDCStatus)Status;
            set => Status = (int)value;
        }

        /// <summary>
        /// Explicit implementation, so only callers holding IStatReportDC see the enum under the
        /// name Status.
        /// </summary>
        StatReportDCStatus IStatReportDC.Status => StatusEnum;

        /// <summary>
        /// Any status value without a dictionary entry shows as New.
        /// </summary>
        public override DCUIStatus UIStatus => UIStatuses.TryGetValue(StatusEnum, out var status) ? status : CommonDCUIStatuses.New;

        /// <summary>
        /// Throws InvalidOperationException, naming the docflow's Id, when FindDocument returns
        /// null.
        /// </summary>
        public virtual StatReportDocument GetReport() =>
            FindDocument<StatReportDocument>() ?? throw new InvalidOperationException($"В документообороте {Id} нет отчета");

        /// <summary>
        /// Adds the document and moves the status by it: the operator's check, the confirmation of the sending date,
        /// the office's notice of delivery and its protocol.
        /// </summary>
        public override void AddDocument(Document document)
        {
            // The base call runs first, so if it throws, the status stays as it was.
            base.AddDocument(document);
            var status = StatusBy(document);
            // A null result leaves the status alone. This happens for the report itself and for
            // any document type not matched below.
            if (status.HasValue)
                StatusEnum = status.Value;
        }

        private StatReportDCStatus? StatusBy(Document document)
        {
            switch (document)
            {
            // Matches only StatReportProviderProtocolDocument. A plain ProviderProtocol matches no
            // case here and leaves the status. Error or CheckError gives Errors, Warning or
            // CheckWarning gives Warnings, and anything else gives CheckedOK.
            case StatReportProviderProtocolDocument protocol:
                return protocol.CheckResult == KELiteCheckResult.Error || protocol.CheckResult == KELiteCheckResult.CheckError ? StatReportDCStatus.Errors
                       : protocol.CheckResult == KELiteCheckResult.Warning || protocol.CheckResult == KELiteCheckResult.CheckWarning ? StatReportDCStatus.Warnings
                       : StatReportDCStatus.CheckedOK;
            // Only raises the status. At Errors (1) it becomes Sent (4). At Delivered (6) it
            // returns null, so the later status stays.
            case StatReportDateConfirmationDocument _:
                return StatusEnum < StatReportDCStatus.Sent ? StatReportDCStatus.Sent : (StatReportDCStatus?)null;
            // Only raises the status. At Sent (4) or Treatment (5) it becomes Delivered (6). At
            // Processed (7) or NotProcessed (8) it leaves the status.
            case StatReportDeliveryNotificationDocument _:
                return StatusEnum < StatReportDCStatus.Delivered ? StatReportDCStatus.Delivered : (StatReportDCStatus?)null;
            // Matches by interface. In this file that means StatReportProtocolNegativeDocument,
            // StatReportProtocolV2NegativeDocument and StatReportProtocolV2RejectDocument. The
            // case must come before the positive ones only if a class ever implements both.
            case IStatReportErrorProtocolDocument _:
                return StatReportDCStatus.NotProcessed;
            // Three protocol types fall through to one result. A conditionally positive protocol
            // also counts as accepted.
            case StatReportProtocolPositiveDocument _:
            case StatReportProtocolV2PositiveDocument _:
            case StatReportProtocolV2ConditionalPositiveDocument _:
                return StatReportDCStatus.Processed;
            // Covers the report, the negative protocols that don't implement the interface (none
            // in this file) and every unknown type.
            default:
                return null;
            }
        }
    }

    /// <summary>The report itself: its form, organization (OKPO) and period.</summary>
    public class StatReportDocument : Document
    {
        /// <summary>
        /// Field descriptors bound to StatReportDocument for the period bounds and the form name.
        /// </summary>
        public static readonly Field beginPeriodField = new Field(typeof(StatReportDocument), nameof(BeginPeriod), typeof(DateTime));
        public static readonly Field endPeriodField = new Field(typeof(StatReportDocument), nameof(EndPeriod), typeof(DateTime));
        public static readonly Field formNameField = new Field(typeof(StatReportDocument), nameof(FormName), typeof(string));

        public StatReportDocument()
        {
            // IsInitial, ContentType and UserType are set here, so every new report starts with
            // them before it is filled in.
            IsInitial = true;
            ContentType = ContentType.Standard;
            UserType = "Отчет";
        }

        /// <summary>The version of the report's form (its id in the classification; 0 when it was not recognised).</summary>
        public virtual int Gfv { get; set; }
        /// <summary>The period's code in the report.</summary>
        public virtual int PeriodCode { get; set; }
        /// <summary>
        /// The organization's OKPO code, stored in the StatOkpo column.
        /// </summary>
        public virtual string Okpo { get; set; }
        /// <summary>
        /// Stored in the StatOkud column.
        /// </summary>
        public virtual string Okud { get; set; }
        /// <summary>
        /// Null when the report gives no period bound.
        /// </summary>
        public virtual DateTime? BeginPeriod { get; set; }
        public virtual DateTime? EndPeriod { get; set; }
        /// <summary>
        /// Stored in StatPeriodDescription, beside the numeric PeriodCode.
        /// </summary>
        public virtual string PeriodDescription { get; set; }
    }

    /// <summary>The operator's check of the report before it is sent.</summary>
    public class StatReportProviderProtocolDocument : ProviderProtocol
    {
        /// <summary>
        /// Derives from ProviderProtocol, so it carries the CheckResult that StatusBy reads to set
        /// Errors, Warnings or CheckedOK.
        /// </summary>
        public StatReportProviderProtocolDocument()
        {
            UserType = "Результат проверки спецоператора";
        }
    }

    /// <summary>
    /// Raises the docflow to Sent only while the status is below Sent.
    /// </summary>
    public class StatReportDateConfirmationDocument : Document
    {
        public StatReportDateConfirmationDocument()
        {
            UserType = "Подтверждение даты отправки";
        }
    }

    /// <summary>
    /// Raises the docflow to Delivered only while the status is below Delivered.
    /// </summary>
    public class StatReportDeliveryNotificationDocument : Document
    {
        public StatReportDeliveryNotificationDocument()
        {
            UserType = "Извещение о получении";
        }
    }

    /// <summary>
    /// Sets the docflow to Processed whatever its status is.
    /// </summary>
    public class StatReportProtocolPositiveDocument : Document
    {
        public StatReportProtocolPositiveDocument()
        {
            UserType = "Уведомление о приеме";
        }
    }

    /// <summary>
    /// Implements IStatReportErrorProtocolDocument, so StatusBy sets NotProcessed for it.
    /// </summary>
    public class StatReportProtocolNegativeDocument : Document, IStatReportErrorProtocolDocument
    {
        public StatReportProtocolNegativeDocument()
        {
            UserType = "Уведомление об отказе";
        }
    }

    /// <summary>
    /// Sets the docflow to Processed.
    /// </summary>
    public class StatReportProtocolV2PositiveDocument : Document
    {
        public StatReportProtocolV2PositiveDocument()
        {
            UserType = "Протокол: отчет принят";
        }
    }

    /// <summary>
    /// Also sets Processed. StatusBy does not tell conditional acceptance apart.
    /// </summary>
    public class StatReportProtocolV2ConditionalPositiveDocument : Document
    {
        public StatReportProtocolV2ConditionalPositiveDocument()
        {
            UserType = "Протокол: отчет принят условно";
        }
    }

    /// <summary>
    /// Implements IStatReportErrorProtocolDocument, so StatusBy sets NotProcessed for it.
    /// </summary>
    public class StatReportProtocolV2NegativeDocument : Document, IStatReportErrorProtocolDocument
    {
        public StatReportProtocolV2NegativeDocument()
        {
            UserType = "Протокол: отчет не принят";
        }
    }

    /// <summary>
    /// Implements IStatReportErrorProtocolDocument, so StatusBy sets NotProcessed for it.
    /// </summary>
    public class StatReportProtocolV2RejectDocument : Document, IStatReportErrorProtocolDocument
    {
        public StatReportProtocolV2RejectDocument()
        {
            UserType = "Протокол: отчет отклонен";
        }
    }

    /// <summary>
    /// TogsCode has no explicit column name, so the mapping's default naming applies.
    /// </summary>
    public class StatInspectionMapping : SubclassMapping<StatInspection>
    {
        public StatInspectionMapping()
        {
            DiscriminatorValue(nameof(StatInspection));
            Property(x => x.TogsCode);
        }
    }

    /// <summary>
    /// The discriminator is the class name. StatInspection is loaded eagerly through the
    /// StatInspectionId column.
    /// </summary>
    public class StatReportDCMapping : SubclassMapping<StatReportDC>
    {
        public StatReportDCMapping()
        {
            DiscriminatorValue(nameof(StatReportDC));
            ManyToOne(x => x.StatInspection, m =>
                {
                    m.Column("StatInspectionId");
                    m.Lazy(LazyRelation.NoLazy);
                });
        }
    }

    /// <summary>
    /// Each stored property gets a Stat-prefixed column, including Gfv and PeriodCode.
    /// </summary>
    public class StatReportDocumentMapping : SubclassMapping<StatReportDocument>
    {
        public StatReportDocumentMapping()
        {
            DiscriminatorValue(nameof(StatReportDocument));
            Property(x => x.Okpo, m => m.Column("StatOkpo"));
            Property(x => x.Okud, m => m.Column("StatOkud"));
            Property(x => x.BeginPeriod, m => m.Column("StatBeginPeriod"));
            Property(x => x.EndPeriod, m => m.Column("StatEndPeriod"));
            Property(x => x.PeriodDescription, m => m.Column("StatPeriodDescription"));
            Property(x => x.Gfv, m => m.Column("StatGfv"));
            Property(x => x.PeriodCode, m => m.Column("StatPeriodCode"));
        }
    }

    /// <summary>
    /// The discriminator values are class names, so renaming any of these classes changes the value
    /// written for new rows. Rows stored under the old name then no longer match the class.
    /// </summary>
    public class StatReportProviderProtocolDocumentMapping : SubclassMapping<StatReportProviderProtocolDocument>
    {
        public StatReportProviderProtocolDocumentMapping() => DiscriminatorValue(nameof(StatReportProviderProtocolDocument));
    }

    public class StatReportDateConfirmationDocumentMapping : SubclassMapping<StatReportDateConfirmationDocument>
    {
        public StatReportDateConfirmationDocumentMapping() => DiscriminatorValue(nameof(StatReportDateConfirmationDocument));
    }

    public class StatReportDeliveryNotificationDocumentMapping : SubclassMapping<StatReportDeliveryNotificationDocument>
    {
        public StatReportDeliveryNotificationDocumentMapping() => DiscriminatorValue(nameof(StatReportDeliveryNotificationDocument));
    }

    public class StatReportProtocolPositiveDocumentMapping : SubclassMapping<StatReportProtocolPositiveDocument>
    {
        public StatReportProtocolPositiveDocumentMapping() => DiscriminatorValue(nameof(StatReportProtocolPositiveDocument));
    }

    public class StatReportProtocolNegativeDocumentMapping : SubclassMapping<StatReportProtocolNegativeDocument>
    {
        public StatReportProtocolNegativeDocumentMapping() => DiscriminatorValue(nameof(StatReportProtocolNegativeDocument));
    }

    public class StatReportProtocolV2PositiveDocumentMapping : SubclassMapping<StatReportProtocolV2PositiveDocument>
    {
        public StatReportProtocolV2PositiveDocumentMapping() => DiscriminatorValue(nameof(StatReportProtocolV2PositiveDocument));
    }

    public class StatReportProtocolV2ConditionalPositiveDocumentMapping : SubclassMapping<StatReportProtocolV2ConditionalPositiveDocument>
    {
        public StatReportProtocolV2ConditionalPositiveDocumentMapping() => DiscriminatorValue(nameof(StatReportProtocolV2ConditionalPositiveDocument));
    }

    public class StatReportProtocolV2NegativeDocumentMapping : SubclassMapping<StatReportProtocolV2NegativeDocument>
    {
        public StatReportProtocolV2NegativeDocumentMapping() => DiscriminatorValue(nameof(StatReportProtocolV2NegativeDocument));
    }

    public class StatReportProtocolV2RejectDocumentMapping : SubclassMapping<StatReportProtocolV2RejectDocument>
    {
        public StatReportProtocolV2RejectDocumentMapping() => DiscriminatorValue(nameof(StatReportProtocolV2RejectDocument));
    }
}
