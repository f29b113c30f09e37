// TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Base: the documents that every docflow with the tax service of
// the 534 order goes through (reports, submissions, information requests): the operator's check, the warrant, the
// confirmation of the sending date, the inspection's receipt, notices and processing results.
using System.Linq;
using NHibernate.Mapping.ByCode.Conformist;
using TelnoVik.LIT.KELite.Tools.Formats.Data;

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Base
{
    /// <summary>The operator has taken the document to check; its protocol is not there yet.</summary>
    public class CheckResultsPendingDocument : Document
    {
        public CheckResultsPendingDocument()
        {
            UserType = "Ожидание результата проверки";
        }
    }

    /// <summary>The warrant (power of attorney) of the representative who signs the document.</summary>
    public class WarrantDocument : Document
    {
        public WarrantDocument()
        {
            UserType = "Доверенность";
            IsInitial = true;
        }
    }

    /// <summary>The operator's check of the warrant.</summary>
    public class WarrantProviderProtocolDocument : Document, IProviderProtocol
    {
        public WarrantProviderProtocolDocument()
        {
            UserType = "Результат проверки доверенности";
        }

        public virtual KELiteCheckResult CheckResult { get; set; }
    }

    /// <summary>An attachment of a tax report (a file the report names, such as the books of a VAT return).</summary>
    public class ReportAttachmentDocument : Document
    {
        public ReportAttachmentDocument()
        {
            UserType = "Приложение к отчету";
            IsInitial = true;
        }
    }

    /// <summary>The operator's check of an attachment of a tax report.</summary>
    public class ReportAttachmentProviderProtocol : Document, IProviderProtocol
    {
        public ReportAttachmentProviderProtocol()
        {
            UserType = "Результат проверки приложения";
        }

        public virtual KELiteCheckResult CheckResult { get; set; }
    }

    /// <summary>The operator's confirmation of the date the document was sent to the inspection.</summary>
    public class DateConfirmationDocument : Document
    {
        public DateConfirmationDocument()
        {
            UserType = "Подтверждение даты отправки";
        }
    }

    /// <summary>The inspection's reception could not take the document.</summary>
    public class ErrorMessageDocument : Document
    {
        public ErrorMessageDocument()
        {
            UserType = "Сообщение об ошибке";
        }
    }

    /// <summary>A notice that the document could not be handed to the inspection.</summary>
    public class ErrorNotificationDocument : Document
    {
        public ErrorNotificationDocument()
        {
            UserType = "Уведомление об ошибке";
        }
    }

    /// <summary>The notice that the document was delivered to the inspection.</summary>
    public class DeliveryNotificationDocument : Document
    {
        public DeliveryNotificationDocument()
        {
            UserType = "Извещение о получении";
        }
    }

    /// <summary>The inspection's receipt: the document is accepted for processing.</summary>
    public class AcceptanceResultPositiveDocument : Document
    {
        public AcceptanceResultPositiveDocument()
        {
            UserType = "Квитанция о приеме";
        }
    }

    /// <summary>The inspection's refusal to accept the document.</summary>
    public class AcceptanceResultNegativeDocument : Document
    {
        public AcceptanceResultNegativeDocument()
        {
            UserType = "Уведомление об отказе";
        }
    }

    /// <summary>The inspection has entered the document (notice of input).</summary>
    public class ProcessingResultPositiveDocument : Document
    {
        public ProcessingResultPositiveDocument()
        {
            UserType = "Извещение о вводе";
        }
    }

    /// <summary>The inspection has entered the document and asks for clarifications.</summary>
    public class ProcessingResultNegativeDocument : Document
    {
        public ProcessingResultNegativeDocument()
        {
            UserType = "Уведомление об уточнении";
        }
    }

    /// <summary>The inspection's protocol of acceptance of a 2-NDFL report: which of its certificates were taken.</summary>
    public class AcceptanceResult2NdflProtocolDocument : Document
    {
        public AcceptanceResult2NdflProtocolDocument()
        {
            UserType = "Протокол приема 2-НДФЛ";
        }
    }

    /// <summary>The inspection's registry of the accepted certificates of a 2-NDFL report.</summary>
    public class AcceptanceResult2NdflRegistryDocument : Document
    {
        public AcceptanceResult2NdflRegistryDocument()
        {
            UserType = "Реестр сведений 2-НДФЛ";
        }
    }

    /// <summary>
    /// What a docflow of the 534 order reads from its documents: the operator's latest protocols of the main document
    /// and of the warrant, and what the two together say.
    /// </summary>
    public static class Fns534Documents
    {
        /// <summary>The operator's latest protocol of the main document; null while there is none.</summary>
        public static ProviderProtocol FindProviderProtocol(this DC dc) => dc.FindLatestDocument<ProviderProtocol>();

        /// <summary>The operator's latest protocol of the warrant; null when the warrant was not checked.</summary>
        public static WarrantProviderProtocolDocument FindWarrantProviderProtocol(this DC dc) => dc.FindLatestDocument<WarrantProviderProtocolDocument>();

        /// <summary>
        /// The worse of the operator's two results (a warrant that was not checked passes); null while the main
        /// document has no protocol.
        /// </summary>
        public static KELiteCheckResult? FindCheckResult(this DC dc)
        {
            var providerProtocol = dc.FindProviderProtocol();
            if (providerProtocol == null)
                return null;
            var warrantResult = dc.FindWarrantProviderProtocol()?.CheckResult ?? KELiteCheckResult.Ok;
            return new[] {providerProtocol.CheckResult, warrantResult}.Max();
        }
    }
}

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Base
{
    public class CheckResultsPendingDocumentMapping : SubclassMapping<CheckResultsPendingDocument>
    {
        public CheckResultsPendingDocumentMapping() => DiscriminatorValue(nameof(CheckResultsPendingDocument));
    }

    public class WarrantDocumentMapping : SubclassMapping<WarrantDocument>
    {
        public WarrantDocumentMapping() => DiscriminatorValue(nameof(WarrantDocument));
    }

    public class ReportAttachmentDocumentMapping : SubclassMapping<ReportAttachmentDocument>
    {
        public ReportAttachmentDocumentMapping() => DiscriminatorValue(nameof(ReportAttachmentDocument));
    }

    public class DateConfirmationDocumentMapping : SubclassMapping<DateConfirmationDocument>
    {
        public DateConfirmationDocumentMapping() => DiscriminatorValue(nameof(DateConfirmationDocument));
    }

    public class ErrorMessageDocumentMapping : SubclassMapping<ErrorMessageDocument>
    {
        public ErrorMessageDocumentMapping() => DiscriminatorValue(nameof(ErrorMessageDocument));
    }

    public class ErrorNotificationDocumentMapping : SubclassMapping<ErrorNotificationDocument>
    {
        public ErrorNotificationDocumentMapping() => DiscriminatorValue(nameof(ErrorNotificationDocument));
    }

    public class DeliveryNotificationDocumentMapping : SubclassMapping<DeliveryNotificationDocument>
    {
        public DeliveryNotificationDocumentMapping() => DiscriminatorValue(nameof(DeliveryNotificationDocument));
    }

    public class AcceptanceResultPositiveDocumentMapping : SubclassMapping<AcceptanceResultPositiveDocument>
    {
        public AcceptanceResultPositiveDocumentMapping() => DiscriminatorValue(nameof(AcceptanceResultPositiveDocument));
    }

    public class AcceptanceResultNegativeDocumentMapping : SubclassMapping<AcceptanceResultNegativeDocument>
    {
        public AcceptanceResultNegativeDocumentMapping() => DiscriminatorValue(nameof(AcceptanceResultNegativeDocument));
    }

    public class ProcessingResultPositiveDocumentMapping : SubclassMapping<ProcessingResultPositiveDocument>
    {
        public ProcessingResultPositiveDocumentMapping() => DiscriminatorValue(nameof(ProcessingResultPositiveDocument));
    }

    public class ProcessingResultNegativeDocumentMapping : SubclassMapping<ProcessingResultNegativeDocument>
    {
        public ProcessingResultNegativeDocumentMapping() => DiscriminatorValue(nameof(ProcessingResultNegativeDocument));
    }

    public class AcceptanceResult2NdflProtocolDocumentMapping : SubclassMapping<AcceptanceResult2NdflProtocolDocument>
    {
        public AcceptanceResult2NdflProtocolDocumentMapping() => DiscriminatorValue(nameof(AcceptanceResult2NdflProtocolDocument));
    }

    public class AcceptanceResult2NdflRegistryDocumentMapping : SubclassMapping<AcceptanceResult2NdflRegistryDocument>
    {
        public AcceptanceResult2NdflRegistryDocumentMapping() => DiscriminatorValue(nameof(AcceptanceResult2NdflRegistryDocument));
    }

    public class WarrantProviderProtocolDocumentMapping : SubclassMapping<WarrantProviderProtocolDocument>
    {
        public WarrantProviderProtocolDocumentMapping()
        {
            DiscriminatorValue(nameof(WarrantProviderProtocolDocument));
            Property(x => x.CheckResult);
        }
    }

    public class ReportAttachmentProviderProtocolMapping : SubclassMapping<ReportAttachmentProviderProtocol>
    {
        public ReportAttachmentProviderProtocolMapping()
        {
            DiscriminatorValue(nameof(ReportAttachmentProviderProtocol));
            Property(x => x.CheckResult);
        }
    }
}
