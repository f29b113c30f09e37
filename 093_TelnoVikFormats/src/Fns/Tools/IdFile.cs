using System;
using System.Text.RegularExpressions;

namespace TelnoVik.Formats.Fns.Tools
{
    /// <summary>
    /// Identifier of an FNS file (ИдФайл): prefix, optional MRI code, IFNS code, sender INN+KPP, date and id,
    /// e.g. NO_NDS_1234_5678_7701234567770101001_20240101_GUID.
    /// </summary>
    public class IdFile
    {
        private static readonly IdFileParser defaultParser = new DefaultIdFileParser();

        public string Prefix { get; set; }
        public string MriCode { get; set; }
        public string IfnsCode { get; set; }
        public string SenderInn { get; set; }
        public string SenderKpp { get; set; }
        public string Date { get; set; }
        public string Guid { get; set; }

        public static bool TryParse(string idFile, out IdFile result) => defaultParser.TryParse(idFile, out result);

        public static IdFile Parse(string idFile)
        {
            if (!TryParse(idFile, out var result))
                throw new FormatException("Неверный формат идентификатора файла: " + idFile);
            return result;
        }

        public override string ToString() => defaultParser.ToString(this);
    }

    /// <summary>
    /// Reads an id file by a regular expression with the groups prefix, A (MRI code, optional), K (IFNS
    /// code), senderId (10-digit INN and 9-character KPP, or 12-digit INN), date and guid; writes it back.
    /// </summary>
    public abstract class IdFileParser
    {
        private readonly Regex regex;

        protected IdFileParser(Regex regex)
        {
            this.regex = regex;
        }

        public bool TryParse(string idFile, out IdFile result)
        {
            result = null;
            if (idFile == null)
                return false;
            var match = regex.Match(idFile);
            if (!match.Success)
                return false;
            var senderId = match.Groups["senderId"].Value;
            result = new IdFile
                {
                    Prefix = match.Groups["prefix"].Value,
                    MriCode = match.Groups["A"].Success ? match.Groups["A"].Value : null,
                    IfnsCode = match.Groups["K"].Value,
                    SenderInn = senderId.Length == 12 ? senderId : senderId.Substring(0, 10),
                    SenderKpp = senderId.Length == 12 ? "" : senderId.Substring(10),
                    Date = match.Groups["date"].Value,
                    Guid = match.Groups["guid"].Value
                };
            return true;
        }

        public abstract string ToString(IdFile idFile);
    }
}
