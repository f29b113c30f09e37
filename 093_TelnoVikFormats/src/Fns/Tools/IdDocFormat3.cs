/*
 * Builds and parses document identifiers made of the payer's INN and KPP padded with asterisks to
 * 21 characters, then a four-digit year and an eight-digit number. The constructor checks the INN
 * and KPP pair, and the setters then check each field. ToString rechecks the pair, since setters
 * can break it, and writes the same layout that the TryParse pattern reads.
 */
using System;
using System.Text.RegularExpressions;

namespace TelnoVik.Formats.Fns.Tools
{
    public class IdDocFormat3
    {
        public IdDocFormat3(string payerInn, string payerKpp, string year, string numberDoc)
        {
            if (string.IsNullOrEmpty(payerInn) || (payerInn.Length != 10 && payerInn.Length != 12))
                throw new ArgumentException("ИНН налогоплательщика должен состоять из 10 или 12 цифр", "payerInn");
            if (payerInn.Length == 12 && !string.IsNullOrEmpty(payerKpp))
                throw new ArgumentException("КПП налогоплательщика-ФЛ должен быть пустым", "payerKpp");
            if (payerInn.Length == 10 && (string.IsNullOrEmpty(payerKpp) || payerKpp.Length != 9))
                throw new ArgumentException("КПП налогоплательщика-ЮЛ должен состоять из 9 цифр", "payerKpp");
            PayerInn = payerInn;
            PayerKpp = payerKpp;
            Year = year;
            NumberDoc = numberDoc;
        }

        public string NumberDoc
        {
            get { return numberDoc; }
            set
            {
                if (string.IsNullOrEmpty(value) || value.Length != 8)
                    throw new ArgumentException("Номер документа должен состоять из 8 цифр");
                numberDoc = value;
            }
        }

        /// <summary>
        /// Requires exactly four characters; null and empty are rejected before the length test.
        /// </summary>
        public string Year
        {
            get { return year; }
            set {
                if (string.IsNullOrEmpty(value) || value.Length != 4)
                    throw new ArgumentException("В идентификаторе файла должен быть указан год");
                year = value;
            }
        }

        public string PayerInn
        {
            get { return payerInn; }
            set
            {
                if (string.IsNullOrEmpty(value) || (value.Length != 10 && value.Length != 12))
                    throw new ArgumentException("ИНН налогоплательщика должен состоять из 10 или 12 цифр");
                payerInn = value;
            }
        }

        /// <summary>
        /// Null becomes "", so ToString can test PayerKpp.Length without a null check.
        /// </summary>
        public string PayerKpp
        {
            get { return payerKpp; }
            set
            {
                if (!string.IsNullOrEmpty(value) && value.Length != 9)
                    throw new ArgumentException("КПП налогоплательщика должен отсутствовать или состоять из 9 цифр");
                payerKpp = value ?? "";
            }
        }

        /// <summary>
        /// A legal entity is 10 digits, two asterisks and 9 hex characters; an individual is 12
        /// digits and nine asterisks. Both give a 21-character sender part.
        /// </summary>
        private static readonly Regex idDocRegex = new Regex(@"^(?<senderId>\d{10}\*{2}[0-9A-Fa-f]{9}|\d{12}\*{9})(?<year>\d{4})(?<numberDoc>\d{8})$");

        public static bool TryParse(string idDoc, out IdDocFormat3 result)
        {
            result = null;
            if (idDoc == null) return false;

            var match = idDocRegex.Match(idDoc);
            if (!match.Success) return false;

            var senderId = match.Groups["senderId"].Value;
            // The first 12 characters hold either INN plus "**" or a 12-digit INN, and the last 9
            // hold the KPP or asterisks. Example: "1234567890**12345678A" gives INN "1234567890"
            // and KPP "12345678A". "123456789012*********" keeps the 12-digit INN and drops the
            // asterisks as KPP null.
            var senderInn = senderId.Substring(0, 12);
            var senderKpp = senderId.Substring(12, 9);
            if (senderInn.EndsWith("**"))
            {
                senderInn = senderInn.Substring(0, 10);
            }
            else
            {
                senderKpp = null;
            }
            var year = match.Groups["year"].Value;
            var numberDoc = match.Groups["numberDoc"].Value;
            // A validation failure in the constructor or setters becomes false, and result stays
            // null.
            try
            {
                result = new IdDocFormat3(senderInn, senderKpp, year, numberDoc);
            }
            catch (ArgumentException)
            {
                return false;
            }
            return true;
        }

        public override string ToString()
        {
            if ((PayerInn.Length == 10 && PayerKpp.Length != 9) || (PayerInn.Length == 12 && PayerKpp.Length != 0))
                throw new InvalidOperationException("Нарушено соотношение длины ИНН и КПП");
            // Pads to 21 characters: nine asterisks after a 12-character INN, two between a
            // 10-character INN and its KPP.
            var inn = payerInn.Length == 12 ? $"{payerInn}*********" : $"{payerInn}**{payerKpp}";
            return $"{inn}{Year}{NumberDoc}";
        }

        private string numberDoc;
        private string payerInn;
        private string payerKpp;
        private string year;
    }
}
