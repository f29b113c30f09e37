using System.Collections.Generic;

namespace Kontur.FormsClassification.FormatsProperties
{
    /// <summary>
    /// One rule row of the title normalization tables: the flags to detect, reset or set, and the numbers
    /// the rule is limited to (null means any).
    /// </summary>
    public class TitleNormalizeInfo
    {
        public PeriodsEnum Period { get; set; }
        public PeriodModifiersEnum PeriodModifiers { get; set; }
        public FormModifiersEnum FormModifiers { get; set; }
        public List<int> PeriodNumberRestrictions { get; set; }
        public List<int> CorrectionNumberRestrictions { get; set; }
        public List<int> YearRestrictions { get; set; }
    }
}
