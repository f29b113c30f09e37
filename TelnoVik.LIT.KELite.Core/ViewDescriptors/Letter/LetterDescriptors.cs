// TelnoVik.LIT.KELite.Core.ViewDescriptors.Letter: letters as their list shows them, of the tax service's contacts and
// of the pension fund's offices.
using System;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter.PfrLetter;

namespace TelnoVik.LIT.KELite.Core.ViewDescriptors.Letter
{
    public interface ILetterDCViewDescriptor : IDCViewDescriptor
    {
        string Topic { get; }
        string Category { get; }
        int AttachsCount { get; }
        /// <summary>When an incoming letter came; null for an outgoing one.</summary>
        DateTime? ReceiveDateTime { get; }
        string OrganizationInn { get; }
        string OrganizationKpp { get; }
    }

    /// <summary>
    /// What both kinds of letter show. A letter is not checked; an outgoing one is sent once, an incoming one is
    /// answered instead; both may be archived once the exchange has happened.
    /// </summary>
    public abstract class LetterDCViewDescriptor : DCViewDescriptor, ILetterDCViewDescriptor
    {
        protected LetterDCViewDescriptor(ILetterDCBase dc) : base(dc)
        {
            var letter = dc.LetterDocument;
            Topic = letter?.Topic ?? string.Empty;
            Category = letter?.Category ?? string.Empty;
            AttachsCount = dc.Attachments.Length;
            ReceiveDateTime = dc.IsIncoming ? dc.FindDocument<PfrLetterAcknowledgementDocument>()?.ReceiveDateTime ?? dc.CreateTime : (DateTime?)null;
            CanCheck = false;
            CanSendWithErrors = false;
            CanSend = !dc.IsIncoming && !dc.IsNewsLetter && !dc.SendTime.HasValue;
            IsArchivable = dc.IsIncoming || dc.IsNewsLetter || dc.SendTime.HasValue;
            IsAutoArchivable = IsArchivable && (dc.IsRead || !dc.IsIncoming);
        }

        public string Topic { get; }
        public string Category { get; }
        public int AttachsCount { get; }
        public DateTime? ReceiveDateTime { get; }
    }

    public class FnsLetterDCViewDescriptor : LetterDCViewDescriptor, IFnsLetterDCViewDescriptor
    {
        public FnsLetterDCViewDescriptor(LetterDC dc) : base(dc)
        {
            Sender = dc.Sender?.ContactId ?? string.Empty;
            SenderTitle = dc.Sender?.Title ?? string.Empty;
            Recipient = dc.Recipient?.ContactId ?? string.Empty;
            RecipientTitle = dc.Recipient?.Title ?? string.Empty;
        }

        public string Sender { get; }
        public string SenderTitle { get; }
        public string Recipient { get; }
        public string RecipientTitle { get; }
    }

    public class PfrLetterDCViewDescriptor : LetterDCViewDescriptor, IPfrLetterDCViewDescriptor
    {
        public PfrLetterDCViewDescriptor(IPfrLetterDC dc) : base(dc)
        {
            Direction = dc.Direction.ToString();
            InspectionCode = dc.PfrInspection?.SubjectId ?? dc.PfrInspection?.UpfrCode ?? string.Empty;
            InspectionTitle = dc.PfrInspection?.Title ?? string.Empty;
            PfrOrgRegNum = dc.PfrRegistrationNumber ?? string.Empty;
        }

        public string Direction { get; }
        public string InspectionCode { get; }
        public string InspectionTitle { get; }
        public string PfrOrgRegNum { get; }
    }

    /// <summary>Both kinds of letter are of one kind of docflow, each described in its own way.</summary>
    public class LetterDescriptorsFactory : DescriptorsFactory<ILetterDCBase>
    {
        public override DCType DCType => DCType.Letter;

        protected override IDCViewDescriptor CreateDescriptor(ILetterDCBase dc) =>
            dc is IPfrLetterDC pfrLetter ? new PfrLetterDCViewDescriptor(pfrLetter) : (IDCViewDescriptor)new FnsLetterDCViewDescriptor((LetterDC)dc);
    }
}

namespace TelnoVik.LIT.KELite.Core.ViewDescriptors
{
    /// <summary>A letter between the organization and a contact of the tax service.</summary>
    public interface IFnsLetterDCViewDescriptor : Letter.ILetterDCViewDescriptor
    {
        /// <summary>The sender contact's id; empty for the organization's own letter.</summary>
        string Sender { get; }
        string SenderTitle { get; }
        string Recipient { get; }
        string RecipientTitle { get; }
    }

    /// <summary>A letter between the insurer and an office of the pension fund.</summary>
    public interface IPfrLetterDCViewDescriptor : Letter.ILetterDCViewDescriptor
    {
        /// <summary>The name of the letter's <see cref="PfrLetterDirection"/>.</summary>
        string Direction { get; }
        string InspectionCode { get; }
        string InspectionTitle { get; }
        string PfrOrgRegNum { get; }
    }
}
