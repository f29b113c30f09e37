/*
 * Maps a letter contact identifier to a counterparty type label. It tests the identifier against
 * ten anchored regular expressions and two exact codes in a fixed order and returns the label of
 * the first test that matches. Null, empty or unmatched identifiers give an empty string.
 */
using System.Text.RegularExpressions;


namespace TelnoVik.LIT.ReportsSender.Presentation.LetterDCPresentation
{
    internal class CounterPartyTypeDetector
    {
        /// <summary>
        /// Each instance compiles its own ten patterns, so a single detector reused across calls
        /// avoids compiling them again. Matching is case-sensitive. In .NET "$" also matches before
        /// a final newline, so "1234\n" still counts as the four-digit pattern.
        /// </summary>
        private readonly Regex patternPfr = new Regex(@"^\d{3}-\d{3}$", RegexOptions.Compiled);
        private readonly Regex patternFns = new Regex(@"^\d{4}$", RegexOptions.Compiled);
        private readonly Regex patternBudget = new Regex(@"^\d{2}-BU-\d{4}$", RegexOptions.Compiled);
        /// <summary>
        /// Matches two digits, a hyphen, and then either two more digits or STAT, so both "45-12"
        /// and "45-STAT" match.
        /// </summary>
        private readonly Regex patternRosstat = new Regex(@"^\d{2}-(\d{2}|STAT)$", RegexOptions.Compiled);
        private readonly Regex patternRtn = new Regex(@"^\d{2}-RTN$", RegexOptions.Compiled);
        /// <summary>
        /// Matches two digits followed by "-OOO", "APOST", "-ESP" or "ESP", so "12ESP" and "12-ESP"
        /// both match.
        /// </summary>
        private readonly Regex patternOoo = new Regex(@"^\d{2}(-OOO|APOST|-?ESP)$", RegexOptions.Compiled);
        private readonly Regex patternFss = new Regex(@"^\d{2}-FSS$", RegexOptions.Compiled);
        private readonly Regex patternTes = new Regex(@"^\d{2}-TES$", RegexOptions.Compiled);
        private readonly Regex patternCzn = new Regex(@"^\d{2}-CZ-\d{4}$", RegexOptions.Compiled);
        private readonly Regex patternFms = new Regex(@"^\d{2}FMS-\d{1}$", RegexOptions.Compiled);

        private const string fst = "77FST";
        private const string alc = "66ALC";

        public string DetectType([CanBeNull] string letterContactId)
        {
            if (string.IsNullOrEmpty(letterContactId))
                return string.Empty;
            // The shown patterns and codes do not overlap. For example, "12-BU-3456" fits only the
            // budget pattern and "123-456" fits only the three-digit pair, so the order of these
            // tests changes no current result.
            if (patternBudget.IsMatch(letterContactId))
                return "Бюджетное учреждение";
            if (patternPfr.IsMatch(letterContactId))
                return "ПФР";
            if (patternFns.IsMatch(letterContactId))
                return "ИФНС";
            // This is an exact ordinal comparison with no trimming or case folding. "77fst"
            // matches none of the tests and ends with an empty result.
            if (letterContactId.Equals(fst))
                return "ФСТ";
            if (patternRosstat.IsMatch(letterContactId))
                return "Росстат";
            if (letterContactId.Equals(alc))
                return "Мин-во торговли Св. области";
            if (patternRtn.IsMatch(letterContactId))
                return "Ростехнадзор";
            if (patternOoo.IsMatch(letterContactId))
                return "Фирмы, занимающиеся перерегистрацией ООО";
            if (patternFss.IsMatch(letterContactId))
                return "ФСС";
            if (patternTes.IsMatch(letterContactId))
                return "Энергосбыт";
            if (patternCzn.IsMatch(letterContactId))
                return "Центр занятости населения";
            if (patternFms.IsMatch(letterContactId))
                return "ФМС";
            return string.Empty;
        }
    }
}
