// TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534: a tax report's docflow of the 534 order, whose status
// follows the documents that come, the submission's attachment, and the organizations' warrants kept locally.
using System;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Base;
using TelnoVik.LIT.KELite.Tools.Formats.Data;
using NHibernate;
using NHibernate.Mapping.ByCode;
using NHibernate.Mapping.ByCode.Conformist;

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534
{
    /// <summary>A tax report's docflow of the 534 order.</summary>
    public interface IFns534ReportDC : IFnsReportDC
    {
        /// <summary>The operator's latest protocol of the warrant; null when none was checked.</summary>
        IProviderProtocol WarrantProviderProtocol { get; }
        /// <summary>The inspection's request for clarifications; null when there is none.</summary>
        ProcessingResultNegativeDocument ProcessingResultNegative { get; }
    }

    /// <summary>
    /// The status moves as the documents come (<see cref="AddDocument"/>): the operator's protocols give the check's
    /// result, then the confirmation of the sending date, the inspection's receipt or its error, the acceptance, the
    /// processing results. The furthest stage that its documents show is the report's.
    /// </summary>
    public class Fns534ReportDC : FnsReportDC, IFns534ReportDC
    {
        public virtual IProviderProtocol WarrantProviderProtocol => this.FindWarrantProviderProtocol();

        public virtual ProcessingResultNegativeDocument ProcessingResultNegative => FindLatestDocument<ProcessingResultNegativeDocument>();

        public override void AddDocument(Document document)
        {
            base.AddDocument(document);
            UpdateStatus();
        }

        /// <summary>Sets the status its documents (and its sending) show.</summary>
        public virtual void UpdateStatus() => Fns534Status = new[] {CheckStatus(), ExchangeStatus()}.Max();

        private Fns534ReportDCStatus CheckStatus()
        {
            switch (this.FindCheckResult())
            {
            case KELiteCheckResult.Ok:
                return Fns534ReportDCStatus.ReadyToSend;
            case KELiteCheckResult.Warning:
                return Fns534ReportDCStatus.ReadyButInvalid;
            case KELiteCheckResult.Error:
                return Fns534ReportDCStatus.InvalidFormat;
            default:
                return FindDocument<CheckResultsPendingDocument>() != null ? Fns534ReportDCStatus.InProcessing : Fns534ReportDCStatus.New;
            }
        }

        private Fns534ReportDCStatus ExchangeStatus()
        {
            if (Has<ProcessingResultNegativeDocument>())
                return Fns534ReportDCStatus.Done;
            if (Has<AcceptanceResult2NdflProtocolDocument>())
                return Fns534ReportDCStatus.Accepted_CanGetProtocols;
            if (Has<ProcessingResultPositiveDocument>())
                return Fns534ReportDCStatus.Accepted_WaitingProtocols;
            if (Has<AcceptanceResultNegativeDocument>())
                return Fns534ReportDCStatus.Rejected;
            if (Has<AcceptanceResultPositiveDocument>())
                return Fns534ReportDCStatus.Sent_WaitingProcessingResults;
            if (Has<DeliveryNotificationDocument>())
                return Fns534ReportDCStatus.Sent_WorkingOut;
            if (Has<ErrorMessageDocument>() || Has<ErrorNotificationDocument>())
                return Fns534ReportDCStatus.SendingFailed;
            if (SendTime.HasValue || Has<DateConfirmationDocument>())
                return Fns534ReportDCStatus.Sending;
            return Fns534ReportDCStatus.New;
        }

        private bool Has<TDocument>() => FindDocument<TDocument>() != null;
    }

    /// <summary>An attachment of a submission of documents (a scan or a document the submission's inventory names).</summary>
    public class Fns534SubmissionAttachmentDocument : Document
    {
        public Fns534SubmissionAttachmentDocument()
        {
            UserType = "Приложение к представлению";
            IsInitial = true;
        }
    }

    /// <summary>
    /// An organization's warrant kept by the program (table WarrantDBCache): whether the organization's reports go with
    /// a warrant, and the warrant's file.
    /// </summary>
    public class WarrantDBCacheItem
    {
        public WarrantDBCacheItem()
        {
            Id = Guid.NewGuid();
            CreateTime = DateTime.UtcNow;
        }

        public virtual Guid Id { get; protected set; }
        /// <summary>The id of the organization (its row in Organizations).</summary>
        public virtual Guid OrganizationId { get; set; }
        public virtual bool NeedWarrantFlag { get; set; }
        /// <summary>The warrant's file; null when no warrant is needed.</summary>
        public virtual byte[] WarrantContent { get; set; }
        public virtual DateTime CreateTime { get; set; }
    }
}

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534
{
    public class Fns534ReportDCMapping : SubclassMapping<Fns534ReportDC>
    {
        public Fns534ReportDCMapping() => DiscriminatorValue(nameof(Fns534ReportDC));
    }

    public class Fns534SubmissionAttachmentDocumentMapping : SubclassMapping<Fns534SubmissionAttachmentDocument>
    {
        public Fns534SubmissionAttachmentDocumentMapping() => DiscriminatorValue(nameof(Fns534SubmissionAttachmentDocument));
    }

    public class WarrantDBCacheItemMapping : ClassMapping<WarrantDBCacheItem>
    {
        public WarrantDBCacheItemMapping()
        {
            Table("WarrantDBCache");
            Id(x => x.Id, m => m.Generator(Generators.Assigned));
            Property(x => x.OrganizationId, m => m.NotNullable(true));
            Property(x => x.NeedWarrantFlag, m => m.NotNullable(true));
            Property(x => x.WarrantContent, m => m.Type(NHibernateUtil.BinaryBlob));
            Property(x => x.CreateTime, m => m.NotNullable(true));
        }
    }
}
