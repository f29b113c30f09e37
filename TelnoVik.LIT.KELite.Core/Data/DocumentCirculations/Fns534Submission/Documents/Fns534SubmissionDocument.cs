// TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Submission.Documents: the submission's inventory, a document
// made of parts (the documents it lists come as its attachments).
using System;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using NHibernate.Mapping.ByCode.Conformist;

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Submission.Documents
{
    /// <summary>A document made of parts: the documents of its docflow that name it as their parent (ParentDocument).</summary>
    public abstract class CompoundDocument : Document
    {
        /// <summary>Where a compound document's parts are shown: in the list of documents meant for the user.</summary>
        public const DocumentDisplayRegion DefaultRegion = DocumentDisplayRegion.ForUser;
    }

    /// <summary>
    /// The inventory of a submission as its file states it: the taxpayer, the form (KND), primary or corrective, the
    /// reporting period and the inspection it goes to.
    /// </summary>
    public class Fns534SubmissionDocument : CompoundDocument
    {
        public static readonly Field InnField = new Field(typeof(Fns534SubmissionDocument), nameof(Inn), typeof(string));
        public static readonly Field KppField = new Field(typeof(Fns534SubmissionDocument), nameof(Kpp), typeof(string));
        public static readonly Field KndField = new Field(typeof(Fns534SubmissionDocument), nameof(Knd), typeof(string));
        public static readonly Field IfnsCodeField = new Field(typeof(Fns534SubmissionDocument), nameof(IfnsCode), typeof(string));
        public static readonly Field PrizVidDocField = new Field(typeof(Fns534SubmissionDocument), nameof(PrizVidDoc), typeof(string));
        public static readonly Field ReportingPeriodStartField = new Field(typeof(Fns534SubmissionDocument), nameof(ReportingPeriodStart), typeof(DateTime));
        public static readonly Field ReportingPeriodFinishField = new Field(typeof(Fns534SubmissionDocument), nameof(ReportingPeriodFinish), typeof(DateTime));

        public Fns534SubmissionDocument()
        {
            UserType = "Представление";
            IsInitial = true;
        }

        public virtual string Inn { get; set; }
        public virtual string Kpp { get; set; }
        public virtual string TaxPayerFullName { get; set; }
        public virtual string Knd { get; set; }
        public virtual int Gfv { get; set; }
        /// <summary>The code of the inspection the submission is addressed to.</summary>
        public virtual string IfnsCode { get; set; }
        /// <summary>The code of the inspection it is for, when the file names it apart from the receiver.</summary>
        public virtual string KodNo { get; set; }
        /// <summary>"первичный" or "корректирующий".</summary>
        public virtual string PrizVidDoc { get; set; }
        public virtual DateTime ReportingPeriodStart { get; set; }
        public virtual DateTime ReportingPeriodFinish { get; set; }
    }
}

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Submission.Documents
{
    public class Fns534SubmissionDocumentMapping : SubclassMapping<Fns534SubmissionDocument>
    {
        public Fns534SubmissionDocumentMapping()
        {
            DiscriminatorValue(nameof(Fns534SubmissionDocument));
            Property(x => x.Inn);
            Property(x => x.Kpp);
            Property(x => x.TaxPayerFullName);
            Property(x => x.Knd);
            Property(x => x.Gfv);
            Property(x => x.IfnsCode);
            Property(x => x.KodNo);
            Property(x => x.PrizVidDoc);
            Property(x => x.ReportingPeriodStart);
            Property(x => x.ReportingPeriodFinish);
        }
    }
}
