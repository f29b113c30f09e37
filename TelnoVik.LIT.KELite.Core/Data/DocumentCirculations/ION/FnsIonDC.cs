// TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.ION: a request to the tax service's information service (ИОН) for
// a statement of the taxpayer's settlements, with its documents, its statuses and the statuses the lists show.
using System;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Base;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.KELite.Tools.EnumDescription;
using TelnoVik.LIT.KELite.Tools.Formats.Data;
using NHibernate.Mapping.ByCode.Conformist;

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.ION
{
    /// <summary>Where a request stands, in the order it goes.</summary>
    public enum FnsIonDCStatus
    {
        /// <summary>
        /// Numeric order is what picks the status, because UpdateStatus takes the larger of the
        /// check status and the exchange status. Prepared is 0, the lowest value, and it is what
        /// both sides give when nothing is found.
        /// </summary>
        [EnumDescription("Подготовлен")]
        Prepared = 0,
        /// <summary>
        /// The check results take 1 to 3 and every exchange stage is 4 or more. So once the request
        /// is sent, the exchange status always wins the Max and the check result no longer shows in
        /// the status.
        /// </summary>
        [EnumDescription("Проверен, есть ошибки")]
        Error = 1,
        /// <summary>Checked, with warnings.</summary>
        [EnumDescription("Проверен, есть предупреждения")]
        Checking = 2,
        /// <summary>
        /// CanSend accepts this value and Checking. It accepts Error only when check errors are
        /// ignored.
        /// </summary>
        [EnumDescription("Проверен, ошибок нет")]
        Checked = 3,
        /// <summary>
        /// ExchangeStatus gives this value as soon as SendTime is set or a DateConfirmationDocument
        /// is present, even before any answer comes.
        /// </summary>
        [EnumDescription("Отправлен")]
        Sent = 4,
        /// <summary>
        /// Given by a DeliveryNotificationDocument when no higher stage is found.
        /// </summary>
        [EnumDescription("Доставлен")]
        DeliveredToService = 5,
        /// <summary>
        /// Given by an ErrorMessageDocument. It outranks a delivery notification, and the lists
        /// show it as Rejected.
        /// </summary>
        [EnumDescription("Не обработан")]
        NotProcessedByService = 6,
        /// <summary>
        /// Given by a FnsIonRequestAcknowledgementDocument or an AcceptanceResultPositiveDocument.
        /// </summary>
        [EnumDescription("Получен инспекцией")]
        DeliveredToInspection = 7,
        /// <summary>The inspection's protocol came; the request is being processed.</summary>
        [EnumDescription("Обрабатывается инспекцией")]
        InstectionRenounced = 8,
        /// <summary>The inspection refused to accept the request.</summary>
        [EnumDescription("Отказ в приеме")]
        InstectionReceipt = 9,
        /// <summary>
        /// At least one FnsIonResponseDocument is present and none of them is a rejection.
        /// </summary>
        [EnumDescription("Получен ответ")]
        InspectionResponse = 10,
        /// <summary>The inspection answered with a refusal to give the statement.</summary>
        [EnumDescription("Отказ в предоставлении сведений")]
        InspectionResponseReceipt = 11
    }

    /// <summary>The statuses the request lists and their filters show, and the groups of them.</summary>
    public static class FnsIonDCStatuses
    {
        /// <summary>
        /// Of gives this status only for Prepared. Each list status here has its own first string.
        /// </summary>
        public static readonly DCUIStatus Unprocessed = new DCUIStatus("IonUnprocessed", "Подготовлен");
        public static readonly DCUIStatus CheckedErrors = new DCUIStatus("IonCheckedErrors", "Проверен, есть ошибки");
        public static readonly DCUIStatus CheckedWarnings = new DCUIStatus("IonCheckedWarnings", "Проверен, есть предупреждения");
        public static readonly DCUIStatus CheckedOK = new DCUIStatus("IonCheckedOK", "Проверен, ошибок нет");
        public static readonly DCUIStatus Send = new DCUIStatus("IonSend", "Отправлен");
        public static readonly DCUIStatus Delivered = new DCUIStatus("IonDelivered", "Доставлен");
        public static readonly DCUIStatus Response = new DCUIStatus("IonResponse", "Получен ответ");
        /// <summary>
        /// Of gives this status for NotProcessedByService, InstectionReceipt and
        /// InspectionResponseReceipt, and for any stored value the enum does not name.
        /// </summary>
        public static readonly DCUIStatus Rejected = new DCUIStatus("IonRejected", "Отказ");

        /// <summary>Checked and may be sent.</summary>
        public static readonly DCUIStatus[] CheckedWithoutErrors = {CheckedWarnings, CheckedOK};
        /// <summary>
        /// These are the four statuses Of gives for the check stages, values 0 to 3.
        /// </summary>
        public static readonly DCUIStatus[] NotSentService = {Unprocessed, CheckedErrors, CheckedWarnings, CheckedOK};
        /// <summary>The inspection has answered.</summary>
        public static readonly DCUIStatus[] Processed = {Response, Rejected};
        /// <summary>
        /// Send and Delivered come first, then Response and Rejected, so the array follows the
        /// order of the stages.
        /// </summary>
        public static readonly DCUIStatus[] SentService = new[] {Send, Delivered}.Concat(Processed).ToArray();
        /// <summary>
        /// All eight list statuses, each once, from unsent to answered.
        /// </summary>
        public static readonly DCUIStatus[] All = NotSentService.Concat(SentService).ToArray();

        /// <summary>
        /// Several stages share one list status. For example, DeliveredToService,
        /// DeliveredToInspection and InstectionRenounced all show as Delivered.
        /// </summary>
        public static DCUIStatus Of(FnsIonDCStatus status)
        {
            switch (status)
            {
            case FnsIonDCStatus.Prepared:
                return Unprocessed;
            case FnsIonDCStatus.Error:
                return CheckedErrors;
            case FnsIonDCStatus.Checking:
                return CheckedWarnings;
            case FnsIonDCStatus.Checked:
                return CheckedOK;
            case FnsIonDCStatus.Sent:
                return Send;
            case FnsIonDCStatus.DeliveredToService:
            case FnsIonDCStatus.DeliveredToInspection:
            case FnsIonDCStatus.InstectionRenounced:
                return Delivered;
            case FnsIonDCStatus.InspectionResponse:
                return Response;
            // Catches 6, 9 and 11, and any int cast to the enum that names no member.
            default:
                return Rejected;
            }
        }
    }

    /// <summary>A request to the information service.</summary>
    public interface IFnsIonDC : IDC
    {
        /// <summary>
        /// Hides the int Status of IDC with the enum. FnsIonDC implements it through IonStatus.
        /// </summary>
        new FnsIonDCStatus Status { get; }
        /// <summary>The operator's latest protocol of the request; null while it is not checked.</summary>
        IProviderProtocol ProviderProtocol { get; }
        /// <summary>The operator's latest protocol of the warrant; null when none was checked.</summary>
        IProviderProtocol WarrantProviderProtocol { get; }
    }

    /// <summary>The status moves as the documents come (<see cref="AddDocument"/>); the furthest stage they show is the request's.</summary>
    public class FnsIonDC : DC, IFnsIonDC, IOrganizationInspectionSubjectsProvider
    {
        IOrganization IOrganizationInspectionSubjectsProvider.Organization => Organization;

        /// <summary>
        /// Hides the base field of the same name. It describes the stored int column Status.
        /// </summary>
        public new static readonly Field StatusField = new Field(typeof(FnsIonDC), nameof(Status), typeof(int));
        public static readonly Field InspCodeField = new Field(typeof(FnsIonDC), nameof(InspCode), typeof(string));

        public override DCType DCType => DCType.FnsIon;

        /// <summary>
        /// Reads the stored int as the enum, and the setter writes it back as an int. A stored
        /// value with no member passes through unchanged, and Of shows it as Rejected.
        /// </summary>
        public virtual FnsIonDCStatus IonStatus
        {
            get => (FnsIonDCStatus)Status;
            set => Status = (int)value;
        }

        FnsIonDCStatus IFnsIonDC.Status => IonStatus;

        /// <summary>The code of the inspection the request goes to.</summary>
        public virtual string InspCode { get; set; }

        /// <summary>
        /// Computed on each read from the current IonStatus. It is not stored.
        /// </summary>
        public override DCUIStatus UIStatus => FnsIonDCStatuses.Of(IonStatus);

        public virtual IProviderProtocol ProviderProtocol => this.FindProviderProtocol();

        public virtual IProviderProtocol WarrantProviderProtocol => this.FindWarrantProviderProtocol();

        public override void AddDocument(Document document)
        {
            // The document must be added before the status is recomputed, so that UpdateStatus
            // finds it among the docflow's documents.
            base.AddDocument(document);
            UpdateStatus();
        }

        /// <summary>Sets the status its documents (and its sending) show.</summary>
        public virtual void UpdateStatus() => IonStatus = new[] {CheckStatus(), ExchangeStatus()}.Max();

        /// <summary>
        /// Turns the result from FindCheckResult into one of the values 0 to 3. No result, or a
        /// value not listed, gives Prepared.
        /// </summary>
        private FnsIonDCStatus CheckStatus()
        {
            switch (this.FindCheckResult())
            {
            case KELiteCheckResult.Ok:
                return FnsIonDCStatus.Checked;
            case KELiteCheckResult.Warning:
                return FnsIonDCStatus.Checking;
            case KELiteCheckResult.Error:
                return FnsIonDCStatus.Error;
            default:
                return FnsIonDCStatus.Prepared;
            }
        }

        /// <summary>
        /// The tests go from the latest stage back, and the first match wins, so the order in which
        /// the documents arrived does not matter. For example, with both a FnsIonProtocolDocument
        /// and a DeliveryNotificationDocument present, the result is InstectionRenounced (8), not
        /// DeliveredToService (5).
        /// </summary>
        private FnsIonDCStatus ExchangeStatus()
        {
            // The list is materialized so that the responses are found once and then tested twice.
            var responses = FindDocuments<FnsIonResponseDocument>().ToList();
            // A single rejection outranks any number of other responses.
            if (responses.Any(response => response.IsRejection))
                return FnsIonDCStatus.InspectionResponseReceipt;
            if (responses.Any())
                return FnsIonDCStatus.InspectionResponse;
            // A negative acceptance result gives 9. That is checked before the protocol, which
            // gives 8.
            if (FindDocument<AcceptanceResultNegativeDocument>() != null)
                return FnsIonDCStatus.InstectionReceipt;
            if (FindDocument<FnsIonProtocolDocument>() != null)
                return FnsIonDCStatus.InstectionRenounced;
            if (FindDocument<FnsIonRequestAcknowledgementDocument>() != null || FindDocument<AcceptanceResultPositiveDocument>() != null)
                return FnsIonDCStatus.DeliveredToInspection;
            // Checked before the delivery notification, so when both are present the status is
            // NotProcessedByService.
            if (FindDocument<ErrorMessageDocument>() != null)
                return FnsIonDCStatus.NotProcessedByService;
            if (FindDocument<DeliveryNotificationDocument>() != null)
                return FnsIonDCStatus.DeliveredToService;
            // No documents from the exchange yet. Setting SendTime or adding a date confirmation
            // alone is enough for Sent.
            if (SendTime.HasValue || FindDocument<DateConfirmationDocument>() != null)
                return FnsIonDCStatus.Sent;
            return FnsIonDCStatus.Prepared;
        }
    }

    /// <summary>
    /// The request as its file states it: whose statement is asked for (INN, KPP), which service (its code, 1 to 7),
    /// for what period, in which format the answer is wanted, and the inspection asked.
    /// </summary>
    public class FnsIonRequestDocument : Document
    {
        /// <summary>
        /// These fields name the mapped properties with their types. The Inn, Kpp and IfnsCode
        /// fields are strings, and the period fields are DateTime.
        /// </summary>
        public static readonly Field InnField = new Field(typeof(FnsIonRequestDocument), nameof(Inn), typeof(string));
        public static readonly Field KppField = new Field(typeof(FnsIonRequestDocument), nameof(Kpp), typeof(string));
        public static readonly Field IfnsCodeField = new Field(typeof(FnsIonRequestDocument), nameof(IfnsCode), typeof(string));
        public static readonly Field ServiceIdField = new Field(typeof(FnsIonRequestDocument), nameof(ServiceId), typeof(string));
        public static readonly Field BeginPeriodField = new Field(typeof(FnsIonRequestDocument), nameof(BeginPeriod), typeof(DateTime));
        public static readonly Field EndPeriodField = new Field(typeof(FnsIonRequestDocument), nameof(EndPeriod), typeof(DateTime));

        public FnsIonRequestDocument()
        {
            UserType = "Запрос";
            IsInitial = true;
        }

        public virtual string Inn { get; set; }
        public virtual string Kpp { get; set; }
        public virtual string TaxPayerFullName { get; set; }
        public virtual string IfnsCode { get; set; }
        /// <summary>
        /// The numeric service code, kept as its decimal text. It is also sent as the docflow's
        /// ServiceCode.
        /// </summary>
        public virtual string ServiceId { get; set; }
        public virtual string ServiceDescription { get; set; }
        public virtual string ResponseFormat { get; set; }
        /// <summary>
        /// Not nullable. CreateDCFromFile stores DateTime.MinValue when the file has no period.
        /// </summary>
        public virtual DateTime BeginPeriod { get; set; }
        public virtual DateTime EndPeriod { get; set; }
    }

    /// <summary>The inspection's receipt of the request.</summary>
    public class FnsIonRequestAcknowledgementDocument : Document
    {
        public FnsIonRequestAcknowledgementDocument()
        {
            UserType = "Квитанция о приеме запроса";
        }
    }

    /// <summary>The inspection's protocol of the request.</summary>
    public class FnsIonProtocolDocument : Document
    {
        public FnsIonProtocolDocument()
        {
            UserType = "Протокол";
        }
    }

    /// <summary>An answer of the inspection: its kind ("stateReport", "operationsList", ..., "rejection").</summary>
    public interface IFnsIonResponseDocument : IDocument
    {
        /// <summary>
        /// The kind of answer as it is stored. Only RejectionType is given a meaning here.
        /// </summary>
        string DocumentType { get; }
    }

    public class FnsIonResponseDocument : Document, IFnsIonResponseDocument
    {
        /// <summary>The kind of an answer that refuses to give the statement.</summary>
        public const string RejectionType = "rejection";

        public FnsIonResponseDocument()
        {
            UserType = "Ответ на запрос";
        }

        public virtual string DocumentType { get; set; }

        /// <summary>
        /// The comparison is exact and case-sensitive. A null DocumentType gives false, so such an
        /// answer counts as a plain response.
        /// </summary>
        public virtual bool IsRejection => string.Equals(DocumentType, RejectionType, StringComparison.Ordinal);
    }
}

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.ION
{
    /// <summary>
    /// The discriminator is the class name. InspCode uses the default column name.
    /// </summary>
    public class FnsIonDCMapping : SubclassMapping<FnsIonDC>
    {
        public FnsIonDCMapping()
        {
            DiscriminatorValue(nameof(FnsIonDC));
            Property(x => x.InspCode);
        }
    }

    public class FnsIonRequestDocumentMapping : SubclassMapping<FnsIonRequestDocument>
    {
        public FnsIonRequestDocumentMapping()
        {
            // Every property of the request uses its default column name.
            DiscriminatorValue(nameof(FnsIonRequestDocument));
            Property(x => x.Inn);
            Property(x => x.Kpp);
            Property(x => x.TaxPayerFullName);
            Property(x => x.IfnsCode);
            Property(x => x.ServiceId);
            Property(x => x.ServiceDescription);
            Property(x => x.ResponseFormat);
            Property(x => x.BeginPeriod);
            Property(x => x.EndPeriod);
        }
    }

    public class FnsIonRequestAcknowledgementDocumentMapping : SubclassMapping<FnsIonRequestAcknowledgementDocument>
    {
        public FnsIonRequestAcknowledgementDocumentMapping() => DiscriminatorValue(nameof(FnsIonRequestAcknowledgementDocument));
    }

    public class FnsIonProtocolDocumentMapping : SubclassMapping<FnsIonProtocolDocument>
    {
        public FnsIonProtocolDocumentMapping() => DiscriminatorValue(nameof(FnsIonProtocolDocument));
    }

    public class FnsIonResponseDocumentMapping : SubclassMapping<FnsIonResponseDocument>
    {
        public FnsIonResponseDocumentMapping()
        {
            DiscriminatorValue(nameof(FnsIonResponseDocument));
            // Stored in the column IonResponseType, not under the property's name.
            Property(x => x.DocumentType, m => m.Column("IonResponseType"));
        }
    }
}
