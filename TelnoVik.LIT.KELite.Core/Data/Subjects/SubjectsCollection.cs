using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Service.NH;

namespace TelnoVik.LIT.KELite.Core.Data
{
    /// <summary>The organizations of one kind that an account has, found by the id the reporting service gives them.</summary>
    public interface IOrganizationsAccessor<TOrganization> : IEnumerable<TOrganization>
    {
        TOrganization[] GetAll();
        /// <summary>The organization with the service's id; null when the account has none.</summary>
        TOrganization Find(Guid organizationId);
        /// <summary>The organization with the service's id; throws when the account has none.</summary>
        TOrganization Get(Guid organizationId);
        /// <summary>Puts the organization in the account's collection, in place of the one with its id, and saves it.</summary>
        void AddOrUpdate(INHibernateService nhibernateService, IAccount account, TOrganization organization);
    }
}

namespace TelnoVik.LIT.KELite.Core.Data.Subjects
{
    /// <summary>The account's persisted organizations of one kind (a collection mapped on the account).</summary>
    public class SubjectsCollection<TSubject> : IOrganizationsAccessor<TSubject>
        where TSubject : AccountSubject
    {
        private readonly IList<TSubject> subjects;

        public SubjectsCollection(IList<TSubject> subjects)
        {
            this.subjects = subjects ?? throw new ArgumentNullException(nameof(subjects));
        }

        public TSubject[] GetAll() => subjects.ToArray();

        public TSubject Find(Guid organizationId) => subjects.FirstOrDefault(subject => subject.OrganizationId == organizationId);

        public TSubject Get(Guid organizationId) =>
            Find(organizationId) ?? throw new KeyNotFoundException($"У учетной записи нет организации {organizationId}");

        public void AddOrUpdate(INHibernateService nhibernateService, IAccount account, TSubject subject)
        {
            if (nhibernateService == null) throw new ArgumentNullException(nameof(nhibernateService));
            if (subject == null) throw new ArgumentNullException(nameof(subject));
            subject.Account = account as Account ?? throw new ArgumentException("Учетная запись не сохранена в базе", nameof(account));
            var index = subjects.ToList().FindIndex(existing => existing.Id == subject.Id || existing.OrganizationId == subject.OrganizationId);
            if (index < 0)
                subjects.Add(subject);
            else if (!ReferenceEquals(subjects[index], subject))
            {
                nhibernateService.Delete(subjects[index]);
                subjects[index] = subject;
            }
            nhibernateService.SaveOrUpdate(subject);
        }

        public IEnumerator<TSubject> GetEnumerator() => subjects.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
