/*
 * Holds the state that every kind of docflow shares, and the docflow's document list. A new
 * docflow gets a fresh Guid, a UTC creation time and an empty document list. Documents join
 * through AddDocument, which links each one back to the docflow. Every lookup goes through
 * GetDocuments, which sorts by creation time, so FindDocument yields the earliest document of a
 * type and FindLatestDocument the latest. Subclasses supply the kind and the status that the lists
 * show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;

namespace TelnoVik.LIT.KELite.Core.Data
{
    /// <summary>
    /// The root of the persisted docflows (table DCs, one table for every kind; the column DCType holds the class
    /// name). Each kind derives from it and maps itself with a SubclassMapping.
    /// </summary>
    public abstract class DC : IDC
    {
        public static readonly Field IdField = new Field(typeof(DC), nameof(Id), typeof(Guid));
        public static readonly Field StatusField = new Field(typeof(DC), nameof(Status), typeof(int));
        public static readonly Field IsArchivedField = new Field(typeof(DC), nameof(IsArchived), typeof(bool));
        public static readonly Field IsReadField = new Field(typeof(DC), nameof(IsRead), typeof(bool));
        public static readonly Field SendTimeField = new Field(typeof(DC), nameof(SendTime), typeof(DateTime));
        public static readonly Field CreateTimeField = new Field(typeof(DC), nameof(CreateTime), typeof(DateTime));

        protected DC()
        {
            // The id is set here rather than by the database, so it exists before the docflow is
            // first saved.
            Id = Guid.NewGuid();
            CreateTime = DateTime.UtcNow;
            Documents = new List<Document>();
        }

        public virtual Guid Id { get; protected internal set; }
        public abstract DCType DCType { get; }
        public virtual int Status { get; set; }
        public abstract DCUIStatus UIStatus { get; }
        public virtual bool IsArchived { get; set; }
        public virtual bool IsRead { get; set; }
        public virtual DateTime CreateTime { get; set; }
        public virtual DateTime? SendTime { get; set; }
        public virtual string OperatorName { get; set; }
        public virtual Organization Organization { get; set; }
        public virtual IList<Document> Documents { get; protected set; }

        IOrganization IDC.Organization => Organization;
        /// <summary>
        /// Null when no organization is set.
        /// </summary>
        public virtual IAccount Account => Organization?.Account;

        /// <summary>Adds the document to this docflow.</summary>
        public virtual void AddDocument(Document document)
        {
            // A null argument throws before the list is touched.
            if (document == null) throw new ArgumentNullException(nameof(document));
            // The back-reference is set before the document is listed, so both sides of the link
            // agree.
            document.DC = this;
            Documents.Add(document);
        }

        /// <summary>
        /// For example, check documents created at 10:00 and 10:05 make FindDocument return the
        /// 10:00 one and FindLatestDocument the 10:05 one. Each call builds a new array, so callers
        /// may change it without touching Documents.
        /// </summary>
        public virtual IDocument[] GetDocuments() => Documents.OrderBy(document => document.CreateTime).Cast<IDocument>().ToArray();

        public virtual IEnumerable<T> FindDocuments<T>() => GetDocuments().OfType<T>();

        public virtual T FindDocument<T>() => FindDocuments<T>().FirstOrDefault();

        public virtual T FindLatestDocument<T>() => FindDocuments<T>().LastOrDefault();

        public virtual IEnumerable<CheckDocument> CheckDocuments => FindDocuments<CheckDocument>();

        public override string ToString() => GetType().Name + " " + Id;
    }
}
