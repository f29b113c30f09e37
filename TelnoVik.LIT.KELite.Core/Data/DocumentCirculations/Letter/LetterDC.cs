// TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter: letters (free-form messages) exchanged with the tax
// service's and the funds' offices: the docflow of a letter, its text and attachments, each mapped beside its class.
using System;
using System.Linq;
using System.Text;
using NHibernate.Mapping.ByCode;
using NHibernate.Mapping.ByCode.Conformist;
using TelnoVik.LIT.KELite.Core.Data.Subjects;

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter
{
    /// <summary>The statuses the letters' lists show, and the group of them the status filter offers.</summary>
    public static class LetterDCStatuses
    {
        public static readonly DCUIStatus Incoming = new DCUIStatus("LetterIncoming", "Входящее");
        public static readonly DCUIStatus NotSended = new DCUIStatus("LetterNotSended", "Не отправлено");
        public static readonly DCUIStatus Sended = new DCUIStatus("LetterSended", "Отправлено");
        public static readonly DCUIStatus NewsLetter = new DCUIStatus("LetterNewsLetter", "Рассылка");

        /// <summary>The letters that are not news letters.</summary>
        public static readonly DCUIStatus[] Letters = {Incoming, NotSended, Sended};
    }

    /// <summary>The text of a letter: its topic and category, and whether it asks for a retroconversion.</summary>
    public interface ILetterDocument : IDocument
    {
        string Topic { get; }
        string Category { get; }
        bool IsRetroconversion { get; }
        string GetText();
    }

    /// <summary>A file sent with a letter (a letter's docflow finds its attachments by this kind).</summary>
    public interface IAttachmentDocument : IDocument
    {
    }

    /// <summary>A letter of any kind: its text, attachments, the organization of the account, and whether it can be answered.</summary>
    public interface ILetterDCBase : IDC
    {
        ILetterDocument LetterDocument { get; }
        IAttachmentDocument[] Attachments { get; }
        IOrganization AccountOrganization { get; }
        /// <summary>The letter this one answers; null for a letter of its own.</summary>
        Guid? ParentDCId { get; }
        bool IsIncoming { get; }
        bool IsNewsLetter { get; }
        /// <summary>True for an incoming letter (not a news letter).</summary>
        bool CanReply { get; }
    }

    /// <summary>What both kinds of letter share; a letter is sent once SendTime is set.</summary>
    public abstract class LetterDCBase : DC, ILetterDCBase
    {
        public override DCType DCType => DCType.Letter;

        public virtual Guid? ParentDCId { get; set; }
        public virtual bool IsIncoming { get; set; }
        public virtual bool IsNewsLetter { get; set; }

        public virtual ILetterDocument LetterDocument => FindDocument<ILetterDocument>();

        public virtual IAttachmentDocument[] Attachments => FindDocuments<IAttachmentDocument>().ToArray();

        public virtual IOrganization AccountOrganization => Organization;

        public virtual bool CanReply => IsIncoming && !IsNewsLetter;

        public override DCUIStatus UIStatus =>
            IsNewsLetter ? LetterDCStatuses.NewsLetter
            : IsIncoming ? LetterDCStatuses.Incoming
            : SendTime.HasValue ? LetterDCStatuses.Sended
            : LetterDCStatuses.NotSended;

        /// <summary>Adds the document; the service's confirmation of a letter marks it sent at the confirmation's time.</summary>
        public override void AddDocument(Document document)
        {
            base.AddDocument(document);
            if (document is LetterConfirmationDocument && !SendTime.HasValue)
                SendTime = document.CreateTime;
        }
    }

    /// <summary>A letter to or from an office of the tax service, between the organization and a contact.</summary>
    public class LetterDC : LetterDCBase
    {
        public virtual LetterContact Sender { get; set; }
        public virtual LetterContact Recipient { get; set; }
    }

    /// <summary>The letter's text (the content, UTF-8) with its topic.</summary>
    public class LetterDocument : Document, ILetterDocument
    {
        public LetterDocument()
        {
            ContentType = ContentType.TextUtf8;
            UserType = "Письмо";
        }

        public virtual string Topic { get; set; }
        public virtual string Category { get; set; }
        public virtual bool IsRetroconversion { get; set; }

        public virtual string GetText() => HasContent() ? Encoding.UTF8.GetString(GetContent()) : null;

        public virtual void SetText(string text) => Content = Encoding.UTF8.GetBytes(text ?? "");
    }

    public class LetterAttachmentDocument : Document, IAttachmentDocument
    {
        public LetterAttachmentDocument()
        {
            UserType = "Приложение";
        }
    }

    /// <summary>The service's confirmation that the letter was sent.</summary>
    public class LetterConfirmationDocument : Document
    {
        public LetterConfirmationDocument()
        {
            UserType = "Подтверждение отправки";
        }
    }

    /// <summary>A document of a letter of a kind the program does not know.</summary>
    public class LetterUnknownDocument : Document
    {
        public LetterUnknownDocument()
        {
            UserType = "Документ неизвестного типа";
        }
    }

    public class LetterDCMapping : SubclassMapping<LetterDC>
    {
        public LetterDCMapping()
        {
            DiscriminatorValue(nameof(LetterDC));
            ManyToOne(x => x.Sender, m =>
                {
                    m.Column("SenderContactId");
                    m.Lazy(LazyRelation.NoLazy);
                });
            ManyToOne(x => x.Recipient, m =>
                {
                    m.Column("RecipientContactId");
                    m.Lazy(LazyRelation.NoLazy);
                });
        }
    }

    public class LetterDCBaseMapping : SubclassMapping<LetterDCBase>
    {
        public LetterDCBaseMapping()
        {
            Abstract(true);
            Property(x => x.ParentDCId);
            Property(x => x.IsIncoming, m => m.Column("LetterIsIncoming"));
            Property(x => x.IsNewsLetter, m => m.Column("LetterIsNewsLetter"));
        }
    }

    public class LetterDocumentMapping : SubclassMapping<LetterDocument>
    {
        public LetterDocumentMapping()
        {
            DiscriminatorValue(nameof(LetterDocument));
            Property(x => x.Topic);
            Property(x => x.Category);
            Property(x => x.IsRetroconversion);
        }
    }

    public class LetterAttachmentDocumentMapping : SubclassMapping<LetterAttachmentDocument>
    {
        public LetterAttachmentDocumentMapping() => DiscriminatorValue(nameof(LetterAttachmentDocument));
    }

    public class LetterConfirmationDocumentMapping : SubclassMapping<LetterConfirmationDocument>
    {
        public LetterConfirmationDocumentMapping() => DiscriminatorValue(nameof(LetterConfirmationDocument));
    }

    public class LetterUnknownDocumentMapping : SubclassMapping<LetterUnknownDocument>
    {
        public LetterUnknownDocumentMapping() => DiscriminatorValue(nameof(LetterUnknownDocument));
    }
}
