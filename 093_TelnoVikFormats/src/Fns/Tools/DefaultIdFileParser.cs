/*
 * Formats file identifiers from a prefix, an optional MRI code, the IFNS code, sender INN plus
 * KPP, a date and a GUID part, and hands its matching pattern to the IdFileParser base.
 */
using System;
using System.Text.RegularExpressions;

namespace TelnoVik.Formats.Fns.Tools
{
    internal class DefaultIdFileParser : IdFileParser
    {
        public DefaultIdFileParser()
            : base(idFileRegex)
        {
        }

        /// <summary>
        /// Rejects a 10-character INN without a 9-character KPP and a 12-character INN with any
        /// KPP, then inserts the MRI segment only when MriCode is non-empty.
        /// </summary>
        public override string ToString(IdFile idFile)
        {
            if ((idFile.SenderInn.Length == 10 && idFile.SenderKpp.Length != 9)
                || (idFile.SenderInn.Length == 12 && (idFile.SenderKpp.Length != 0)))
            {
                throw new InvalidOperationException(
                    $"Нарушено соотношение длины ИНН и КПП. ИНН: {idFile.SenderInn}, КПП: {idFile.SenderKpp}");
            }

            return string.IsNullOrEmpty(idFile.MriCode)
                       ? $"{idFile.Prefix}_{idFile.IfnsCode}_{idFile.SenderInn}{idFile.SenderKpp}_{idFile.Date}_{idFile.Guid}"
                       : $"{idFile.Prefix}_{idFile.MriCode}_{idFile.IfnsCode}_{idFile.SenderInn}{idFile.SenderKpp}_{idFile.Date}_{idFile.Guid}";
        }

        /// <summary>
        /// After the two-part prefix, an optional four-digit group precedes a four-digit code; the
        /// sender part is 10 digits plus 9 hex characters, or 12 digits.
        /// </summary>
        private static readonly Regex idFileRegex = new Regex(
            @"^(?<prefix>[^_]+_[^_]+)_((?<A>\d{4})_)?(?<K>\d{4})_(?<senderId>\d{10}[0-9A-Fa-f]{9}|\d{12})_(?<date>\d{8})_(?<guid>.{1,36})$",
            RegexOptions.Compiled);
    }
}
