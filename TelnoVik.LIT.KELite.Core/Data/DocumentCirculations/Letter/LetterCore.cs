// TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter: what a letter is written from (the data of the dialog
// that writes it), the kind of contact it goes to, and the core that makes a letter's docflow of it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter.PfrLetter;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrSubjectsDetecting;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.Service.Notification;
using TelnoVik.LIT.KELite.Core.Service.Notification.Events.DC;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.KELite.Core.Utility;
using KE.API.TransportObjects;
using Kontur.KELite.Api.Client.V1.Docflows.POCOs;
using TelnoVik.LIT.KELite.Core.Docflows.Models;
using TelnoVik.LIT.KELite.Core.Jobs;
using TelnoVik.LIT.KELite.Core.Service.Transport;

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter
{
    /// <summary>Who a letter's contact is, by the form of its id.</summary>
    public enum LetterContactType
    {
        Unknown,
        /// <summary>A tax inspection (a code of four digits).</summary>
        Fns,
        /// <summary>An office of the pension fund (a code "087-101").</summary>
        Pfr
    }

    public static class LetterContactTypeDetector
    {
        private static readonly Regex pfrCode = new Regex(@"^\d{3}-\d{3}$");
        private static readonly Regex fnsCode = new Regex(@"^\d{4}$");

        public static LetterContactType DetectType(string contactId)
        {
            var id = (contactId ?? "").Trim();
            return pfrCode.IsMatch(id) ? LetterContactType.Pfr : fnsCode.IsMatch(id) ? LetterContactType.Fns : LetterContactType.Unknown;
        }
    }

    /// <summary>A letter as the user writes it: to whom, from which organization, its topic, text and attachments.</summary>
    public abstract class LetterData
    {
        protected LetterData(LetterContact to, Guid? parentDCId, string topic, string content, IEnumerable<IFileDocumentProxy> attachments, IOrganization sender)
        {
            To = to ?? throw new ArgumentNullException(nameof(to));
            Sender = sender ?? throw new ArgumentNullException(nameof(sender));
            ParentDCId = parentDCId;
            Topic = topic ?? "";
            Content = content ?? "";
            Attachments = attachments?.ToArray() ?? new IFileDocumentProxy[0];
        }

        public LetterContact To { get; }
        /// <summary>The letter this one answers; null for a letter of its own.</summary>
        public Guid? ParentDCId { get; }
        public string Topic { get; }
        public string Content { get; }
        public IFileDocumentProxy[] Attachments { get; }
        /// <summary>The organization the letter is written for.</summary>
        public IOrganization Sender { get; }
    }

    /// <summary>A letter to an office of the tax service.</summary>
    public class FnsLetterData : LetterData
    {
        public FnsLetterData(LetterContact from, LetterContact to, Guid? parentDCId, string topic, string content, IEnumerable<IFileDocumentProxy> attachments, IOrganization sender)
            : base(to, parentDCId, topic, content, attachments, sender)
        {
            From = from;
        }

        /// <summary>The contact the letter is from; null for the organization's own letter.</summary>
        public LetterContact From { get; }
    }

    /// <summary>
    /// Makes the docflow of a letter the user wrote: a letter to the office of the pension fund under the insurer's
    /// registration number, or a letter to a contact of the tax service, with its text and attachments.
    /// </summary>
    public class LetterCore : DCCoreBase
    {
        /// <summary>The types of a letter's docflow, transaction and documents in the docflows API.</summary>
        public const string TransactionType = "urn:transaction:letter";
        public const string LetterDocumentType = "urn:document:letter";
        public const string AttachmentDocumentType = "urn:document:letter-attachment";
        public const string ConfirmationDocumentType = "urn:document:letter-confirmation";

        private readonly ISessionContainerFactory sessionContainerFactory;
        private readonly INotificationBus notificationBus;

        public LetterCore(ISessionContainerFactory sessionContainerFactory, INotificationBus notificationBus, IJobQueueManager jobQueueManager)
            : base(jobQueueManager)
        {
            this.sessionContainerFactory = sessionContainerFactory ?? throw new ArgumentNullException(nameof(sessionContainerFactory));
            this.notificationBus = notificationBus ?? throw new ArgumentNullException(nameof(notificationBus));
        }

        public override DCType DCType => DCType.Letter;

        /// <summary>An outgoing letter that is not sent yet.</summary>
        public override bool CanSend(IDC dc, bool ignoreCheckErrors) => dc is ILetterDCBase letter && !letter.IsIncoming && !letter.IsNewsLetter && !letter.SendTime.HasValue;

        public DC CreateDC(LetterData letterData)
        {
            if (letterData == null) throw new ArgumentNullException(nameof(letterData));
            Guid dcId;
            using (var sessionContainer = sessionContainerFactory.GetSessionCommitedContainer())
            {
                var nhibernateService = sessionContainer.Get<INHibernateService>();
                var organization = nhibernateService.Get<Organization>(letterData.Sender.Id) ??
                                   throw new ArgumentException($"Организации {letterData.Sender.Title} нет в базе данных", nameof(letterData));
                var dc = letterData is PfrLetterData pfrLetterData ? CreatePfrLetter(nhibernateService, organization, pfrLetterData) : CreateLetter(nhibernateService, letterData);
                dc.Organization = organization;
                dc.ParentDCId = letterData.ParentDCId;
                var letterDocument = new LetterDocument {Topic = letterData.Topic, Category = (letterData as PfrLetterData)?.Category, IsInitial = true, FileName = "Письмо.txt"};
                letterDocument.SetText(letterData.Content);
                dc.AddDocument(letterDocument);
                foreach (var attachment in letterData.Attachments)
                    dc.AddDocument(new LetterAttachmentDocument {FileName = attachment.FileName, Content = attachment.Data.ReadAllBytes(), IsInitial = true});
                dc.OperatorName = sessionContainer.Get<IOperatorsSettingsProvider>().Settings.CurrentOperator;
                nhibernateService.SaveOrUpdate(dc);
                dcId = dc.Id;
            }
            var created = new DCUtility(sessionContainerFactory).FindDC(dcId);
            notificationBus.Notify(new DCCreatedEvent(created));
            return created;
        }

        /// <summary>
        /// Sends the letter's text and attachments, signed, as a docflow of the kind "letter" to its contact (a PFR office
        /// under the insurer's number). The API's rel names the kind: 096's docflow kinds (ExternDocFlowEnum) have no letter.
        /// </summary>
        protected internal override void Send(DC dc, IKETransport transport, bool ignoreCheckErrors)
        {
            var letter = (LetterDCBase)dc;
            var pfrLetter = letter as PfrLetterDC;
            ReportExchange.Send(dc, transport, transport.LettersApi, default(ExternDocFlowEnum), TransactionType,
                                document => document is LetterDocument ? LetterDocumentType : AttachmentDocumentType,
                                new LetterDocflowDescription
                                    {
                                        Recipient = pfrLetter?.PfrInspection?.UpfrCode ?? (letter as LetterDC)?.Recipient?.ContactId,
                                        RegistrationNumber = pfrLetter?.PfrRegistrationNumber, Subject = letter.LetterDocument?.Topic, ParentDocflowId = letter.ParentDCId
                                    });
        }

        protected internal override DC FindReceivedDC(INHibernateService nHibernateService, KELiteDocflow docflow) => nHibernateService.Get<LetterDCBase>(docflow.Id);

        /// <summary>
        /// A letter of the service that the program has not got comes in as an incoming letter. In a letter it sent, the
        /// service's confirmation is written into it, and each answer the contact gives (a transaction with a letter's
        /// text) becomes an incoming letter of its own that answers it.
        /// </summary>
        protected internal override DC ReceiveDocflow(INHibernateService nHibernateService, KELiteDocflow docflow, IAccount account, Func<DocumentDTO, byte[]> readContent)
        {
            var letter = (LetterDCBase)FindReceivedDC(nHibernateService, docflow);
            if (letter == null)
            {
                letter = ReportExchange.NewReceived<LetterDC>(nHibernateService, docflow, account);
                if (letter != null)
                {
                    letter.IsIncoming = true;
                    ReportExchange.Receive(letter, docflow, readContent, (transaction, received, first) => DocumentOf(received));
                }
                return letter;
            }
            var known = new HashSet<Guid>(letter.Documents.Select(document => document.Id));
            foreach (var transaction in docflow.AllTransactions().Where(transaction => transaction.Documents.All(received => !known.Contains(received.Id))))
            {
                if (transaction.Documents.All(received => received.Type != LetterDocumentType))
                    ReportExchange.Receive(letter, new[] {transaction}, readContent, (t, received, first) => received.Type == ConfirmationDocumentType ? new LetterConfirmationDocument() : null);
                else if (nHibernateService.Get<LetterDCBase>(transaction.Id) == null)
                {
                    var answer = AnswerTo(letter, transaction.Id);
                    ReportExchange.Receive(answer, new[] {transaction}, readContent, (t, received, first) => DocumentOf(received));
                    nHibernateService.SaveOrUpdate(answer);
                }
            }
            return letter;
        }

        protected override Job NewCheckJob(IDC dc) => null;

        protected override IEnumerable<Job> NewRequestPrintedFormJobs(IDC dc) => new Job[0];

        protected override IEnumerable<Job> NewRetrieveCheckResultsJobs(IAccount account) => new Job[0];

        private static Document DocumentOf(DocumentDTO received) =>
            received.Type == LetterDocumentType ? new LetterDocument()
            : received.Type == AttachmentDocumentType ? new LetterAttachmentDocument()
            : received.Type == ConfirmationDocumentType ? new LetterConfirmationDocument()
            : (Document)new LetterUnknownDocument();

        /// <summary>The incoming letter of the contact the letter went to, answering it.</summary>
        private static LetterDCBase AnswerTo(LetterDCBase letter, Guid id)
        {
            var pfrLetter = letter as PfrLetterDC;
            var answer = pfrLetter != null
                ? new PfrLetterDC {PfrInspection = pfrLetter.PfrInspection, PfrRegistrationNumber = pfrLetter.PfrRegistrationNumber, PfrOrganizationRecord = pfrLetter.PfrOrganizationRecord}
                : (LetterDCBase)new LetterDC {Sender = (letter as LetterDC)?.Recipient};
            answer.Id = id;
            answer.IsIncoming = true;
            answer.ParentDCId = letter.Id;
            answer.Organization = letter.Organization;
            return answer;
        }

        private static LetterDCBase CreatePfrLetter(INHibernateService nhibernateService, Organization organization, PfrLetterData data)
        {
            var pfrOrganization = organization.FindSuitablePfrOrganization() as PFROrganization;
            var registrationNumber = string.IsNullOrWhiteSpace(data.RegNumber) ? pfrOrganization?.RegNumbers.FirstOrDefault() : data.RegNumber;
            if (string.IsNullOrWhiteSpace(registrationNumber))
                throw new ArgumentException($"Не задан регистрационный номер страхователя в ПФР для организации {organization.Title}", nameof(data));
            return new PfrLetterDC
                {
                    Direction = PfrLetterDirection.ToUpfr,
                    PfrRegistrationNumber = registrationNumber,
                    PfrOrganizationRecord = pfrOrganization,
                    PfrInspection = PfrSubjectsDetector.FindOrAddInspection(nhibernateService, data.To.ContactId, data.To.Title)
                };
        }

        private static LetterDCBase CreateLetter(INHibernateService nhibernateService, LetterData data) =>
            new LetterDC
                {
                    Recipient = LetterContactUtility.Attach(nhibernateService, data.To),
                    Sender = (data as FnsLetterData)?.From == null ? null : LetterContactUtility.Attach(nhibernateService, ((FnsLetterData)data).From)
                };
    }
}

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter.PfrLetter
{
    /// <summary>A letter to an office of the pension fund: its category and the insurer's registration number it goes under.</summary>
    public class PfrLetterData : LetterData
    {
        public PfrLetterData(LetterContact to, Guid? parentDCId, string topic, string category, string content, IEnumerable<IFileDocumentProxy> attachments,
                             IOrganization sender, string regNumber)
            : base(to, parentDCId, topic, content, attachments, sender)
        {
            Category = category;
            RegNumber = regNumber;
        }

        public string Category { get; }
        /// <summary>The insurer's registration number; null for the first of the organization's numbers.</summary>
        public string RegNumber { get; }
    }
}
