/*
 * Splits a PFR 7 file name into its numbered parts with an anchored, case-insensitive pattern.
 */
using System.Text.RegularExpressions;

namespace TelnoVik.LIT.DOM.Documents.PFR
{
    /// <summary>
    /// Parts of a PFR 7 file name, PFR-700-Y-{year}-ORG-{reg. number}-DCK-{deck}-DPT-{department}-DCK-{department deck}.XML.
    /// </summary>
    internal struct PfrFilename
    {
        private static readonly Regex pattern = new Regex(
            @"^PFR-700-Y-(?<year>\d{4})-ORG-(?<org>\d{3}-\d{3}-\d{6})-DCK-(?<deck>\d{5})-DPT-(?<dpt>\d{6})-DCK-(?<dptDeck>\d{5})\.XML$",
            RegexOptions.IgnoreCase);

        public int Year;
        public string RegistrationNumber;
        public int DeckNumber;
        public int DepartmentId;
        public int DepartmentDeckNumber;

        public static bool TryParse(string fileName, out PfrFilename result)
        {
            // The result is reset first, so a failed parse gives false and a default struct.
            result = new PfrFilename();
            // Null becomes an empty string and surrounding whitespace is trimmed. Because the
            // pattern is anchored, any other extra text fails the match.
            var match = pattern.Match((fileName ?? "").Trim());
            if (!match.Success)
                return false;
            // The groups hold at most six digits, so int.Parse cannot overflow. Leading zeros are
            // dropped, so DCK-00012 gives 12, while the registration number keeps its dashes as
            // text.
            result.Year = int.Parse(match.Groups["year"].Value);
            result.RegistrationNumber = match.Groups["org"].Value;
            result.DeckNumber = int.Parse(match.Groups["deck"].Value);
            result.DepartmentId = int.Parse(match.Groups["dpt"].Value);
            result.DepartmentDeckNumber = int.Parse(match.Groups["dptDeck"].Value);
            return true;
        }
    }
}
