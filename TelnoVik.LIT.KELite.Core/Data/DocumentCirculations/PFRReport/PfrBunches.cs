// TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport: the bunches (пачки) of a report to the pension fund as
// the program reads them from their files: the kind of each, the set it belongs to and how a set is named.
using System;
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrBunchesGrouping;
using TelnoVik.LIT.KELite.Tools.Formats.Data;

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport
{
    /// <summary>
    /// The forms a bunch can be of, in the order the bunches of a set are shown: the set's main form (a calculation,
    /// an inventory) before the bunches it carries.
    /// </summary>
    public enum PfrBunchType
    {
        Unknown = 0,
        Rsv1,
        Rsv1Section6,
        Rsv2,
        Rv3,
        Adv62,
        Szv61,
        Szv62,
        Szv63,
        Szv64,
        Szv41,
        Szv42,
        Szv1,
        Szv3,
        Adv1,
        Adv2,
        Adv3,
        Adv8,
        Adv10,
        Adv11,
        Spv1,
        Spv2
    }

    /// <summary>A bunch as its file tells it: its form, the insurer and the period it is for.</summary>
    public interface IPfrBunchDescriptor
    {
        /// <summary>The form's name as the bunch gives it ("РСВ-1", "СЗВ-6-4").</summary>
        string FormName { get; }
        PfrBunchType PfrBunchType { get; }
        /// <summary>The file name the bunch carries (ИмяФайла).</summary>
        string FileName { get; }
        string PfrRegistrationNumber { get; }
        string Inn { get; }
        string Kpp { get; }
        string EmployerName { get; }
        int BunchNumber { get; }
        string FormType { get; }
        string CorrectionType { get; }
        /// <summary>The reporting period; null when the bunch has none.</summary>
        KELiteDatePeriod ReportingPeriod { get; }
    }

    public class PfrBunchDescriptor : IPfrBunchDescriptor
    {
        public string FormName { get; set; }
        public PfrBunchType PfrBunchType { get; set; }
        public string FileName { get; set; }
        public string PfrRegistrationNumber { get; set; }
        public string Inn { get; set; }
        public string Kpp { get; set; }
        public string EmployerName { get; set; }
        public int BunchNumber { get; set; }
        public string FormType { get; set; }
        public string CorrectionType { get; set; }
        public KELiteDatePeriod ReportingPeriod { get; set; }

        public override string ToString() => FormName + " " + FileName;
    }

    /// <summary>The name of a set of bunches by the kinds of its bunches.</summary>
    public static class PfrReportDCFormKindDetector
    {
        /// <summary>The short names of the kinds, each once, in the order given ("РСВ-1, РСВ-1 (Раздел 6)").</summary>
        public static string GetFormsShortName(IEnumerable<PfrBunchType> bunchTypes)
        {
            if (bunchTypes == null) throw new ArgumentNullException(nameof(bunchTypes));
            return string.Join(", ", bunchTypes.Select(type => PfrBunchTypeCaption.Find(type)?.ShortName ?? PfrBunchTypeCaption.UnknownShortName).Distinct());
        }
    }
}
