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
    public class LetterCore : IDCCore
    {
        private readonly ISessionContainerFactory sessionContainerFactory;
        private readonly INotificationBus notificationBus;

        public LetterCore(ISessionContainerFactory sessionContainerFactory, INotificationBus notificationBus)
        {
            this.sessionContainerFactory = sessionContainerFactory ?? throw new ArgumentNullException(nameof(sessionContainerFactory));
            this.notificationBus = notificationBus ?? throw new ArgumentNullException(nameof(notificationBus));
        }

        public DCType DCType => DCType.Letter;

        /// <summary>An outgoing letter that is not sent yet.</summary>
        public bool CanSend(IDC dc, bool ignoreCheckErrors) => dc is ILetterDCBase letter && !letter.IsIncoming && !letter.IsNewsLetter && !letter.SendTime.HasValue;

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
