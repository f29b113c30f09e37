// TelnoVik.LIT.KELite.Core.Data.MNSReport: a tax report document and the docflows of the earlier order that carry it.
using System;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.KELite.Core.Service.ReportContentPreview;
using NHibernate.Mapping.ByCode.Conformist;

namespace TelnoVik.LIT.KELite.Core.Data.MNSReport
{
    /// <summary>
    /// A tax report as its file states it: the taxpayer, the form (its KND code and the classification's form id), the
    /// reporting period, whether it is primary or corrective, and the inspection it is addressed to.
    /// </summary>
    public class Report : Document, IReport
    {
        public static readonly Field innField = new Field(typeof(Report), nameof(Inn), typeof(string));
        public static readonly Field kppField = new Field(typeof(Report), nameof(Kpp), typeof(string));
        public static readonly Field kndField = new Field(typeof(Report), nameof(Knd), typeof(string));
        public static readonly Field formNameField = new Field(typeof(Report), nameof(FormName), typeof(string));
        public static readonly Field idPolField = new Field(typeof(Report), nameof(IdPol), typeof(string));
        public static readonly Field prizVidDocField = new Field(typeof(Report), nameof(PrizVidDoc), typeof(string));
        public static readonly Field periodOtchStartField = new Field(typeof(Report), nameof(PeriodOtchStart), typeof(DateTime));
        public static readonly Field periodOtchFinishField = new Field(typeof(Report), nameof(PeriodOtchFinish), typeof(DateTime));

        public Report()
        {
            UserType = "Отчет";
            IsInitial = true;
        }

        public virtual string Inn { get; set; }
        public virtual string Kpp { get; set; }
        /// <summary>The taxpayer's name.</summary>
        public virtual string FullName { get; set; }
        /// <summary>The form's code by the KND classifier.</summary>
        public virtual string Knd { get; set; }
        /// <summary>The form's id in the forms classification.</summary>
        public virtual int Gfv { get; set; }
        /// <summary>The code of the inspection the report is addressed to (its receiver).</summary>
        public virtual string IdPol { get; set; }
        /// <summary>The code of the inspection the report is for, when the file names it apart from the receiver.</summary>
        public virtual string KodNo { get; set; }
        /// <summary>"первичный" or "корректирующий".</summary>
        public virtual string PrizVidDoc { get; set; }
        public virtual DateTime PeriodOtchStart { get; set; }
        public virtual DateTime PeriodOtchFinish { get; set; }
    }

    /// <summary>A tax report's docflow of the order before 534: the report, the operator's protocol, the receipt and the inspection's protocol.</summary>
    public interface IMNSReportDC : IFnsReportDC
    {
        /// <summary>The receipt of the report; null while there is none.</summary>
        Confirmation FindConfirmation();
    }

    /// <summary>
    /// Such docflows are kept as they came; their status is kept with them. (The documents it holds are found by methods:
    /// a property that refers to a document would be taken for a reference by the query builder.)
    /// </summary>
    public class MNSReportDC : FnsReportDC, IMNSReportDC
    {
        public virtual Confirmation FindConfirmation() => FindLatestDocument<Confirmation>();
    }

    /// <summary>The receipt of a report of the earlier order, in the standard format (it names the report's file).</summary>
    public class Confirmation : Document
    {
        public Confirmation()
        {
            UserType = "Квитанция";
            ContentType = ContentType.Standard;
        }
    }
}

namespace TelnoVik.LIT.KELite.Core.Data.MNSReport
{
    public class ReportMapping : SubclassMapping<Report>
    {
        public ReportMapping()
        {
            DiscriminatorValue(nameof(Report));
            Property(x => x.Inn);
            Property(x => x.Kpp);
            Property(x => x.FullName);
            Property(x => x.Knd);
            Property(x => x.Gfv);
            Property(x => x.IdPol);
            Property(x => x.KodNo);
            Property(x => x.PrizVidDoc);
            Property(x => x.PeriodOtchStart);
            Property(x => x.PeriodOtchFinish);
        }
    }

    public class MNSReportDCMapping : SubclassMapping<MNSReportDC>
    {
        public MNSReportDCMapping() => DiscriminatorValue(nameof(MNSReportDC));
    }

    public class ConfirmationMapping : SubclassMapping<Confirmation>
    {
        public ConfirmationMapping() => DiscriminatorValue(nameof(Confirmation));
    }
}
