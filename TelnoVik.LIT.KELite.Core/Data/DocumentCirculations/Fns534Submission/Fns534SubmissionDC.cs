// TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Submission: a submission of documents to the tax service of
// the 534 order (an inventory of documents with its attachments), whose status follows the documents that come.
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Base;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.UIStatuses;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.KELite.Tools.EnumDescription;
using TelnoVik.LIT.KELite.Tools.Formats.Data;
using NHibernate.Mapping.ByCode.Conformist;

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Submission
{
    /// <summary>
    /// Where a submission stands, in the order it goes. The windows call each stage by several names; each such name is
    /// the same value.
    /// </summary>
    public enum Fns534SubmissionDCStatus
    {
        /// <summary>
        /// The numbers give the order of stages, and UpdateStatus keeps the larger of the check
        /// stage and the exchange stage. Each stage must therefore be greater than every stage that
        /// can come before it. The aliases below each stage share its number and add no state.
        /// </summary>
        [EnumDescription("Загружено")]
        CreatedDC = 0,
        [EnumDescription("Загружено")]
        Unprocessed = CreatedDC,
        [EnumDescription("Загружено")]
        Unregistered = CreatedDC,

        [EnumDescription("Проверяется")]
        CheckRequested = 1,
        [EnumDescription("Проверяется")]
        Checking = CheckRequested,

        [EnumDescription("Проверено, есть предупреждения")]
        CheckDone_Warning = 2,
        [EnumDescription("Проверено, есть предупреждения")]
        Warnings = CheckDone_Warning,

        [EnumDescription("Проверено, есть ошибки")]
        CheckDone_Error = 3,
        [EnumDescription("Проверено, есть ошибки")]
        Errors = CheckDone_Error,
        [EnumDescription("Проверено, есть ошибки")]
        Failed = CheckDone_Error,

        [EnumDescription("Проверено, ошибок нет")]
        CheckDone_Ok = 4,
        [EnumDescription("Проверено, ошибок нет")]
        Ok = CheckDone_Ok,
        [EnumDescription("Проверено, ошибок нет")]
        Correct = CheckDone_Ok,

        /// <summary>Sent; the inspection's receipt is awaited.</summary>
        [EnumDescription("Отправлено")]
        Sent = 5,
        [EnumDescription("Отправлено")]
        Read = Sent,

        /// <summary>The inspection's reception took it and answered with an error message.</summary>
        [EnumDescription("Ошибка при получении")]
        ErrorOnReceipt = 6,
        [EnumDescription("Ошибка при получении")]
        ErrorsSending = ErrorOnReceipt,
        [EnumDescription("Ошибка при получении")]
        ReceivedByOperator = ErrorOnReceipt,

        /// <summary>
        /// Every stage from Sent on (5 and up) is above every check stage (0 to 4), so once the
        /// exchange has begun Max keeps the exchange stage whatever the protocols say. For example,
        /// a check error (3) together with a delivery notice gives ReceiptReceived (7).
        /// </summary>
        [EnumDescription("Получено инспекцией")]
        ReceiptReceived = 7,
        [EnumDescription("Получено инспекцией")]
        Received = ReceiptReceived,
        [EnumDescription("Получено инспекцией")]
        Delivered = ReceiptReceived,

        [EnumDescription("Принято")]
        ResultPositive = 8,
        [EnumDescription("Принято")]
        Accepted = ResultPositive,

        /// <summary>
        /// ResultNegative (9) is above ResultPositive (8), but ExchangeStatus returns only one of
        /// them, testing the refusal first, so the two never meet in Max.
        /// </summary>
        [EnumDescription("Не принято")]
        ResultNegative = 9,
        [EnumDescription("Не принято")]
        Rejected = ResultNegative
    }

    /// <summary>A submission of documents to the tax service.</summary>
    public interface IFns534SubmissionDC : IDC
    {
        /// <summary>
        /// Hides IDC.Status so the interface gives the stored status number as this enum; the class
        /// implements it explicitly through SubmissionStatus.
        /// </summary>
        new Fns534SubmissionDCStatus Status { get; }
        /// <summary>The operator's latest protocol of the submission; null while it is not checked.</summary>
        IProviderProtocol ProviderProtocol { get; }
        /// <summary>The operator's latest protocol of the warrant; null when none was checked.</summary>
        IProviderProtocol WarrantProviderProtocol { get; }
    }

    /// <summary>The status moves as the documents come (<see cref="AddDocument"/>); the furthest stage they show is the submission's.</summary>
    public class Fns534SubmissionDC : DC, IFns534SubmissionDC, IOrganizationInspectionSubjectsProvider
    {
        /// <summary>
        /// Hands the docflow's own Organization to the inspection-subjects interface.
        /// </summary>
        IOrganization IOrganizationInspectionSubjectsProvider.Organization => Organization;

        /// <summary>
        /// Describes the Status column for this type as an int, hiding the base class's field of
        /// the same name.
        /// </summary>
        public new static readonly Field StatusField = new Field(typeof(Fns534SubmissionDC), nameof(Status), typeof(int));

        public override DCType DCType => DCType.Fns534Submission;

        /// <summary>
        /// A typed view over the base Status number: reading casts it to the enum and writing
        /// stores the enum's number, so both always show the same state.
        /// </summary>
        public virtual Fns534SubmissionDCStatus SubmissionStatus
        {
            get => (Fns534SubmissionDCStatus)Status;
            set => Status = (int)value;
        }

        Fns534SubmissionDCStatus IFns534SubmissionDC.Status => SubmissionStatus;

        /// <summary>The inspection the submission goes to.</summary>
        public virtual Inspection Inspection { get; set; }

        public virtual IProviderProtocol ProviderProtocol => this.FindProviderProtocol();

        public virtual IProviderProtocol WarrantProviderProtocol => this.FindWarrantProviderProtocol();

        /// <summary>
        /// ErrorOnReceipt and ResultNegative have no case of their own and fall to NotProcessed, as
        /// does any stored number outside the enum; an alias matches the case of its stage.
        /// </summary>
        public override DCUIStatus UIStatus
        {
            get
            {
                switch (SubmissionStatus)
                {
                case Fns534SubmissionDCStatus.CreatedDC:
                    return CommonDCUIStatuses.New;
                case Fns534SubmissionDCStatus.CheckRequested:
                    return CommonDCUIStatuses.CheckProcessing;
                case Fns534SubmissionDCStatus.CheckDone_Warning:
                    return CommonDCUIStatuses.CheckedWarnings;
                case Fns534SubmissionDCStatus.CheckDone_Error:
                    return CommonDCUIStatuses.CheckedErrors;
                case Fns534SubmissionDCStatus.CheckDone_Ok:
                    return CommonDCUIStatuses.CheckedOK;
                case Fns534SubmissionDCStatus.Sent:
                    return CommonDCUIStatuses.Sent;
                case Fns534SubmissionDCStatus.ReceiptReceived:
                    return CommonDCUIStatuses.Delivered;
                case Fns534SubmissionDCStatus.ResultPositive:
                    return CommonDCUIStatuses.Processed;
                default:
                    return CommonDCUIStatuses.NotProcessed;
                }
            }
        }

        /// <summary>
        /// The document is added first, because UpdateStatus reads the documents through
        /// FindDocument and must see the new one.
        /// </summary>
        public override void AddDocument(Document document)
        {
            base.AddDocument(document);
            UpdateStatus();
        }

        /// <summary>Sets the status its documents (and its sending) show.</summary>
        public virtual void UpdateStatus() => SubmissionStatus = new[] {CheckStatus(), ExchangeStatus()}.Max();

        /// <summary>
        /// FindCheckResult stays null until the submission itself has a protocol, even if the
        /// warrant's protocol has come. Until then a pending-check document gives CheckRequested
        /// (1), and without one the stage is CreatedDC (0).
        /// </summary>
        private Fns534SubmissionDCStatus CheckStatus()
        {
            switch (this.FindCheckResult())
            {
            case KELiteCheckResult.Ok:
                return Fns534SubmissionDCStatus.CheckDone_Ok;
            case KELiteCheckResult.Warning:
                return Fns534SubmissionDCStatus.CheckDone_Warning;
            case KELiteCheckResult.Error:
                return Fns534SubmissionDCStatus.CheckDone_Error;
            default:
                return FindDocument<CheckResultsPendingDocument>() != null ? Fns534SubmissionDCStatus.CheckRequested : Fns534SubmissionDCStatus.CreatedDC;
            }
        }

        /// <summary>
        /// Tests run from the furthest stage down and the first document found wins. An error
        /// message or notice counts only while no delivery notice, receipt or refusal is present. A
        /// local SendTime alone is enough for Sent, before the operator confirms the date.
        /// </summary>
        private Fns534SubmissionDCStatus ExchangeStatus()
        {
            if (FindDocument<AcceptanceResultNegativeDocument>() != null)
                return Fns534SubmissionDCStatus.ResultNegative;
            if (FindDocument<AcceptanceResultPositiveDocument>() != null)
                return Fns534SubmissionDCStatus.ResultPositive;
            if (FindDocument<DeliveryNotificationDocument>() != null)
                return Fns534SubmissionDCStatus.ReceiptReceived;
            if (FindDocument<ErrorMessageDocument>() != null || FindDocument<ErrorNotificationDocument>() != null)
                return Fns534SubmissionDCStatus.ErrorOnReceipt;
            if (SendTime.HasValue || FindDocument<DateConfirmationDocument>() != null)
                return Fns534SubmissionDCStatus.Sent;
            return Fns534SubmissionDCStatus.CreatedDC;
        }
    }
}

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Submission
{
    /// <summary>
    /// The subclass's rows are told apart by the class name through nameof, so renaming the class
    /// changes the value it writes and looks for.
    /// </summary>
    public class Fns534SubmissionDCMapping : SubclassMapping<Fns534SubmissionDC>
    {
        public Fns534SubmissionDCMapping()
        {
            DiscriminatorValue(nameof(Fns534SubmissionDC));
            // Each submission refers to one inspection through the InspectionId column; several
            // submissions may share it.
            ManyToOne(x => x.Inspection, m => m.Column("InspectionId"));
        }
    }
}
