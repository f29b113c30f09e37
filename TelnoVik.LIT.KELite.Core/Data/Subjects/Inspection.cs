using System;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;

namespace TelnoVik.LIT.KELite.Core.Data.Subjects
{
    /// <summary>
    /// The root of the persisted authorities that receive reports (table Inspections, one table for every kind;
    /// the column InspectionType holds the class name): a tax inspection itself.
    /// </summary>
    public class Inspection
    {
        public static readonly Field InspectionCodeField = new Field(typeof(Inspection), nameof(InspectionCode), typeof(string));

        public Inspection()
        {
            Id = Guid.NewGuid();
        }

        public virtual Guid Id { get; protected set; }
        public virtual string InspectionCode { get; set; }
        public virtual string Title { get; set; }

        public override string ToString() => InspectionCode + " " + Title;
    }
}

namespace TelnoVik.LIT.KELite.Core.Data.Subjects.PFR
{
    /// <summary>A pension fund office (UPFR) reports go to.</summary>
    public class PFRInspection : Inspection
    {
        public static readonly Field UpfrCodeField = new Field(typeof(PFRInspection), nameof(UpfrCode), typeof(string));

        public virtual string UpfrCode { get; set; }
        /// <summary>The office's code as the reporting service knows it (its contact's id, "087-101").</summary>
        public virtual string SubjectId { get; set; }
    }
}

namespace TelnoVik.LIT.KELite.Core.Data.Subjects.Sfr
{
    /// <summary>A social fund office reports go to.</summary>
    public class SfrInspection : Inspection
    {
        public static readonly Field UpfrCodeField = new Field(typeof(SfrInspection), nameof(UpfrCode), typeof(string));

        public virtual string UpfrCode { get; set; }
    }
}
