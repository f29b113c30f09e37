using System;
using KE.API.Contacts.Model;
using Kontur.KELite.Api.Client.V1.ControllingUnits.POCOs;
using NHibernate.Mapping.ByCode;
using NHibernate.Mapping.ByCode.Conformist;

namespace TelnoVik.LIT.KELite.Core.Data.Subjects
{
    /// <summary>
    /// Someone letters go to or come from (an office of a fund or the tax service), kept in the table LetterContacts
    /// with whether the user keeps it in the address book. Two contacts are the same when their ids are.
    /// </summary>
    public class LetterContact : IEquatable<LetterContact>
    {
        protected LetterContact()
        {
            Id = Guid.NewGuid();
        }

        public LetterContact(string contactId, string title, ContactCapability capability) : this()
        {
            if (string.IsNullOrWhiteSpace(contactId)) throw new ArgumentException("Не задан идентификатор контакта", nameof(contactId));
            ContactId = contactId;
            Title = title;
            Capability = capability;
        }

        /// <summary>A contact of a controlling unit the reporting service found; it can be written to while the unit is active.</summary>
        public LetterContact(ControllingUnitDTO controllingUnit)
            : this(controllingUnit?.Code, controllingUnit?.Name, controllingUnit?.IsActive == true ? ContactCapability.Enabled : ContactCapability.None)
        {
        }

        public virtual Guid Id { get; protected set; }
        /// <summary>The contact's id with the reporting service: the office's code ("087-101" for a pension fund office).</summary>
        public virtual string ContactId { get; protected set; }
        public virtual string Title { get; set; }
        public virtual ContactCapability Capability { get; set; }
        public virtual bool InAddressBook { get; set; }

        /// <summary>True when the contact's title or id holds the text (in any case); every contact fits an empty text.</summary>
        public virtual bool IsSuitable(string filter) =>
            string.IsNullOrWhiteSpace(filter) ||
            (Title ?? "").IndexOf(filter.Trim(), StringComparison.CurrentCultureIgnoreCase) >= 0 ||
            ContactId.IndexOf(filter.Trim(), StringComparison.OrdinalIgnoreCase) >= 0;

        public virtual bool Equals(LetterContact other) => other != null && string.Equals(ContactId, other.ContactId, StringComparison.OrdinalIgnoreCase);

        public override bool Equals(object obj) => Equals(obj as LetterContact);

        public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(ContactId ?? "");

        public override string ToString() => string.IsNullOrEmpty(Title) ? ContactId : Title + " (" + ContactId + ")";
    }

    public class LetterContactMapping : ClassMapping<LetterContact>
    {
        public LetterContactMapping()
        {
            Table("LetterContacts");
            Id(x => x.Id, m => m.Generator(Generators.Assigned));
            Property(x => x.ContactId, m =>
                {
                    m.NotNullable(true);
                    m.Unique(true);
                });
            Property(x => x.Title);
            Property(x => x.Capability, m => m.NotNullable(true));
            Property(x => x.InAddressBook, m => m.NotNullable(true));
        }
    }
}
