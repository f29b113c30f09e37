using System;
using JetBrains.Annotations;

namespace TelnoVik.LIT.ReportsSender.Presentation.PFRReportDCPresentation
{
    /// <summary>
    /// Обертка для сравнивания типов корректировки. Типа корректировки могут быть двух типов - числовые и буквенные.
    /// Для сравнивания они приводятся к строке, и если пытаться сравнить такие строки как есть - сравниваться они будут не точно.
    /// поэтому надо сделать их обертку, которая будет давать наиболее очевидный резуьтат сравнивания (цифровые больше буквенных).
    /// </summary>
    internal class CorrectionTypeComparableWrapper : IComparable
    {
        /// <summary>
        /// The numeric value is kept only when the whole string parses as an int, so "1a" is
        /// compared as text.
        /// </summary>
        public CorrectionTypeComparableWrapper([CanBeNull] string correctionType)
        {
            this.correctionType = correctionType;
            int intCorrectionType;
            if(correctionType != null && int.TryParse(correctionType, out intCorrectionType))
                correctionTypeInt = intCorrectionType;
        }

        /// <summary>
        /// Order: null first, then text codes, then numeric codes. Numeric codes compare by value:
        /// "2" &lt; "10", although as strings "10" &lt; "2". Text codes compare with
        /// string.CompareTo. Example: null &lt; "A" &lt; "2" &lt; "10".
        /// </summary>
        public int CompareTo(object obj)
        {
            // Only other wrappers can be compared; any other object throws InvalidCastException.
            var other = (CorrectionTypeComparableWrapper)obj;
            // Equal strings, including two nulls, are equal before any other check.
            if(Equals(correctionType, other.correctionType))
                return 0;
            if(correctionType == null)
                return -1;
            if(other.correctionType == null)
                return 1;
            if(correctionTypeInt.HasValue && !other.correctionTypeInt.HasValue)
                return 1;
            if(!correctionTypeInt.HasValue && other.correctionTypeInt.HasValue)
                return -1;
            if(correctionTypeInt.HasValue && other.correctionTypeInt.HasValue)
                return correctionTypeInt.Value.CompareTo(other.correctionTypeInt.Value);
            if(!correctionTypeInt.HasValue && !other.correctionTypeInt.HasValue)
                return correctionType.CompareTo(other.correctionType);
            return 0;
        }

        private readonly string correctionType;

        private readonly int? correctionTypeInt;
    }
}
