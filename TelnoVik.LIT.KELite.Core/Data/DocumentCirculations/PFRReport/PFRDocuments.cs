// TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport: the documents of a report to the pension fund (its
// bunches and attachments, the fund's acknowledgements, protocols and notices), each mapped beside its class.
using NHibernate.Mapping.ByCode.Conformist;
using TelnoVik.LIT.KELite.Core.Service.KELiteApi;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport
{
    /// <summary>A bunch (пачка) of a report: one file of one form.</summary>
    public interface IPFRBunchDocument : IDocument
    {
        string FormName { get; }
        PfrBunchType PfrBunchType { get; }
        /// <summary>The bunch's number in the set.</summary>
        int BunchNumber { get; }
    }

    /// <summary>A file sent with the bunches (a scan, a letter of explanation); the report finds its attachments by this kind.</summary>
    public interface IPFRAttachmentDocument : IDocument
    {
    }

    public class PFRBunchDocument : Document, IPFRBunchDocument
    {
        public new static readonly Field FormNameField = new Field(typeof(PFRBunchDocument), nameof(FormName), typeof(string));

        public PFRBunchDocument()
        {
            IsInitial = true;
            ContentType = ContentType.Standard;
            UserType = "Пачка";
        }

        public virtual PfrBunchType PfrBunchType { get; set; }
        public virtual int BunchNumber { get; set; }
    }

    public class PFRAttachmentDocument : Document, IPFRAttachmentDocument
    {
        public PFRAttachmentDocument()
        {
            IsInitial = true;
            UserType = "Приложение";
        }
    }

    /// <summary>The description of the set the program sends with the bunches.</summary>
    public class PFRReportDescriptionDocument : Document
    {
        public PFRReportDescriptionDocument()
        {
            IsInitial = true;
            IsVisible = false;
            UserType = "Опись";
        }
    }

    /// <summary>The place of the bunches' check results before the set is checked.</summary>
    public class PFRChecksSummaryDocumentStub : DocumentStub
    {
        public PFRChecksSummaryDocumentStub()
        {
            UserType = "Результаты проверки";
        }
    }

    /// <summary>A document the fund sent (encrypted for the insurer); its decrypted content is given to the service once.</summary>
    public abstract class PFRFundDocument : Document, IHasDecryptedContentSentSign
    {
        public virtual bool HasDecryptedContentSent { get; set; }
    }

    /// <summary>The error the set could not be sent with.</summary>
    public class PFRSendErrorDocument : Document
    {
        public PFRSendErrorDocument()
        {
            UserType = "Сообщение об ошибке";
            ContentType = ContentType.Text;
        }
    }

    /// <summary>The fund's acknowledgement that the set has come (квитанция о получении).</summary>
    public class PFRReportAcknowledgementDocument : PFRFundDocument
    {
        public PFRReportAcknowledgementDocument()
        {
            UserType = "Квитанция о получении";
        }
    }

    /// <summary>The fund's acknowledgement of the set in the later format (подтверждение получения).</summary>
    public class PFRReportAcknowledgementDocumentV2 : PFRFundDocument
    {
        public PFRReportAcknowledgementDocumentV2()
        {
            UserType = "Подтверждение получения";
        }
    }

    /// <summary>The fund's protocol of the set's control: whether it was taken in.</summary>
    public class PFRReportProtocolDocument : PFRFundDocument
    {
        public PFRReportProtocolDocument()
        {
            UserType = "Протокол контроля";
        }

        public virtual bool Accepted { get; set; }
    }

    /// <summary>The fund's protocol of the set's check in the later format: whether it was taken in.</summary>
    public class PFRReportProtocolCheckDocument : PFRFundDocument
    {
        public PFRReportProtocolCheckDocument()
        {
            UserType = "Протокол проверки";
        }

        public virtual bool Accepted { get; set; }
    }

    /// <summary>An appendix of a protocol or notice (its ParentDocument).</summary>
    public class PFRReportProtocolAppendixDocument : PFRFundDocument
    {
        public PFRReportProtocolAppendixDocument()
        {
            UserType = "Приложение к протоколу";
        }
    }

    /// <summary>The fund's notice that errors are to be put right (уведомление об устранении ошибок).</summary>
    public class PFRReportProtocolRefinementNoticeDocument : PFRFundDocument
    {
        public PFRReportProtocolRefinementNoticeDocument()
        {
            UserType = "Уведомление об устранении ошибок";
        }
    }

    /// <summary>The program's receipt of the fund's refinement notice.</summary>
    public class PFRReportProtocolRefinementNoticeReceiptDocument : Document
    {
        public PFRReportProtocolRefinementNoticeReceiptDocument()
        {
            UserType = "Квитанция о получении уведомления";
        }
    }

    /// <summary>The fund's notice that it refuses the set.</summary>
    public class PFRReportDeclineNoticeDocument : PFRFundDocument
    {
        public PFRReportDeclineNoticeDocument()
        {
            UserType = "Уведомление об отказе в приеме";
        }
    }

    public class PFRFundDocumentMapping : SubclassMapping<PFRFundDocument>
    {
        public PFRFundDocumentMapping()
        {
            Abstract(true);
            Property(x => x.HasDecryptedContentSent, m => m.Column("Pfr_HasDecryptedContentSent"));
        }
    }

    public class PFRBunchDocumentMapping : SubclassMapping<PFRBunchDocument>
    {
        public PFRBunchDocumentMapping()
        {
            DiscriminatorValue(nameof(PFRBunchDocument));
            Property(x => x.PfrBunchType);
            Property(x => x.BunchNumber);
        }
    }

    public class PFRAttachmentDocumentMapping : SubclassMapping<PFRAttachmentDocument>
    {
        public PFRAttachmentDocumentMapping() => DiscriminatorValue(nameof(PFRAttachmentDocument));
    }

    public class PFRReportDescriptionDocumentMapping : SubclassMapping<PFRReportDescriptionDocument>
    {
        public PFRReportDescriptionDocumentMapping() => DiscriminatorValue(nameof(PFRReportDescriptionDocument));
    }

    public class PFRChecksSummaryDocumentStubMapping : SubclassMapping<PFRChecksSummaryDocumentStub>
    {
        public PFRChecksSummaryDocumentStubMapping() => DiscriminatorValue(nameof(PFRChecksSummaryDocumentStub));
    }

    public class PFRSendErrorDocumentMapping : SubclassMapping<PFRSendErrorDocument>
    {
        public PFRSendErrorDocumentMapping() => DiscriminatorValue(nameof(PFRSendErrorDocument));
    }

    public class PFRReportAcknowledgementDocumentMapping : SubclassMapping<PFRReportAcknowledgementDocument>
    {
        public PFRReportAcknowledgementDocumentMapping() => DiscriminatorValue(nameof(PFRReportAcknowledgementDocument));
    }

    public class PFRReportAcknowledgementDocumentV2Mapping : SubclassMapping<PFRReportAcknowledgementDocumentV2>
    {
        public PFRReportAcknowledgementDocumentV2Mapping() => DiscriminatorValue(nameof(PFRReportAcknowledgementDocumentV2));
    }

    public class PFRReportProtocolDocumentMapping : SubclassMapping<PFRReportProtocolDocument>
    {
        public PFRReportProtocolDocumentMapping()
        {
            DiscriminatorValue(nameof(PFRReportProtocolDocument));
            Property(x => x.Accepted, m => m.Column("ProtocolAccepted"));
        }
    }

    public class PFRReportProtocolCheckDocumentMapping : SubclassMapping<PFRReportProtocolCheckDocument>
    {
        public PFRReportProtocolCheckDocumentMapping()
        {
            DiscriminatorValue(nameof(PFRReportProtocolCheckDocument));
            Property(x => x.Accepted, m => m.Column("ProtocolCheckAccepted"));
        }
    }

    public class PFRReportProtocolAppendixDocumentMapping : SubclassMapping<PFRReportProtocolAppendixDocument>
    {
        public PFRReportProtocolAppendixDocumentMapping() => DiscriminatorValue(nameof(PFRReportProtocolAppendixDocument));
    }

    public class PFRReportProtocolRefinementNoticeDocumentMapping : SubclassMapping<PFRReportProtocolRefinementNoticeDocument>
    {
        public PFRReportProtocolRefinementNoticeDocumentMapping() => DiscriminatorValue(nameof(PFRReportProtocolRefinementNoticeDocument));
    }

    public class PFRReportProtocolRefinementNoticeReceiptDocumentMapping : SubclassMapping<PFRReportProtocolRefinementNoticeReceiptDocument>
    {
        public PFRReportProtocolRefinementNoticeReceiptDocumentMapping() => DiscriminatorValue(nameof(PFRReportProtocolRefinementNoticeReceiptDocument));
    }

    public class PFRReportDeclineNoticeDocumentMapping : SubclassMapping<PFRReportDeclineNoticeDocument>
    {
        public PFRReportDeclineNoticeDocumentMapping() => DiscriminatorValue(nameof(PFRReportDeclineNoticeDocument));
    }
}
