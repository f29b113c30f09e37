/*
 * Builds and parses report file names made of a leading letter, a sender id, IFNS and MRI codes, a
 * two-digit year and an eight-digit file number, ending in .txt. The constructor checks that INN
 * length and KPP agree, and each setter checks only its own field's length. ToString rechecks the
 * INN and KPP pair because setters can change them one at a time. TryParse splits the matched
 * sender id back into INN and KPP, and it returns false instead of throwing.
 */
using System;
using System.Text.RegularExpressions;

namespace TelnoVik.Formats.Fns.Tools
{
    public class FileNameFormat3
    {
        /// <summary>
        /// A 10-character INN needs a 9-character KPP, and a 12-character one needs an empty KPP.
        /// senderId is stored as given and is what ToString writes; it is never rebuilt from
        /// SenderInn and SenderKpp.
        /// </summary>
        public FileNameFormat3(string senderInn, string senderKpp, string ifns, string mri, string year, string numberDoc, string senderId)
        {
            if (string.IsNullOrEmpty(senderInn) || (senderInn.Length != 10 && senderInn.Length != 12))
                throw new ArgumentException("ИНН отправителя должен состоять из 10 или 12 цифр", "senderInn");
            if (senderInn.Length == 12 && !string.IsNullOrEmpty(senderKpp))
                throw new ArgumentException("КПП отправителя-ФЛ должен быть пустым", "senderKpp");
            if (senderInn.Length == 10 && (string.IsNullOrEmpty(senderKpp) || senderKpp.Length != 9))
                throw new ArgumentException("КПП отправителя-ЮЛ должен состоять из 9 цифр", "senderKpp");
            SenderInn = senderInn;
            SenderKpp = senderKpp;
            Ifns = ifns;
            Mri = mri;
            Year = year;
            NumberDoc = numberDoc;
            this.senderId = senderId;
        }

        public string SenderInn
        {
            get { return senderInn; }
            set
            {
                if (string.IsNullOrEmpty(value) || (value.Length != 10 && value.Length != 12))
                    throw new ArgumentException("ИНН отправителя должен состоять из 10 или 12 цифр");
                senderInn = value;
            }
        }

        /// <summary>
        /// Null is stored as "", so the pair check in ToString reads SenderKpp.Length without a
        /// null test.
        /// </summary>
        public string SenderKpp
        {
            get { return senderKpp; }
            set
            {
                if (!string.IsNullOrEmpty(value) && value.Length != 9)
                    throw new ArgumentException("КПП отправителя должен отсутствовать или состоять из 9 цифр");
                senderKpp = value ?? "";
            }
        }

        /// <summary>
        /// The setters for Ifns, Mri, Year and NumberDoc check only the length, not that the
        /// characters are digits.
        /// </summary>
        public string Ifns
        {
            get { return ifns; }
            set { if (value.Length != 4) throw new ArgumentException("Код ИФНС должен состоять из 4 цифр"); ifns = value; }
        }

        public string Mri
        {
            get { return mri; }
            set { if (value.Length != 4) throw new ArgumentException("Код МРИ должен состоять из 4 цифр"); mri = value; }
        }

        public string Year
        {
            get { return year; }
            set { if (value.Length != 2) throw new ArgumentException("Год, за который предоставляется информация, должен состоять из двух цифр"); year = value; }
        }

        public string NumberDoc
        {
            get { return numberDoc; }
            set { if (value.Length != 8) throw new ArgumentException("Порядковый номер файла в отчетном году должен состоять из 8 цифр"); numberDoc = value; }
        }

        /// <summary>
        /// Example: after construction with a 9-character KPP, setting SenderInn to 12 characters
        /// makes this throw InvalidOperationException.
        /// </summary>
        public override string ToString()
        {
            if ((SenderInn.Length == 10 && SenderKpp.Length != 9) || (SenderInn.Length == 12 && SenderKpp.Length != 0))
                throw new InvalidOperationException("Нарушено соотношение длины ИНН и КПП");
            return $"О{senderId}_{ifns}{mri}_{year}_{numberDoc}.txt";
        }

        private static readonly Regex fileNameRegex =
            new Regex(@"^O(?<senderId>\d{10}_\d{9}|\d{12})_(?<mri>\d{4})(?<ifns>\d{4})_(?<year>\d{2})_(?<numberDoc>\d{8})\.txt$");

        /// <summary>
        /// Returns false for null or a non-matching name. A 20-character senderId is INN,
        /// underscore, KPP; the only other form the pattern allows is a 12-digit INN with no KPP.
        /// </summary>
        public static bool TryParse(string fileName, out FileNameFormat3 result)
        {
            result = null;
            if (fileName == null) return false;

            var match = fileNameRegex.Match(fileName);
            if (!match.Success) return false;

            var senderId = match.Groups["senderId"].Value;
            string senderInn;
            string senderKpp = null;
            // Example: "1234567890_123456789" gives INN "1234567890" and, skipping the underscore
            // at index 10, KPP "123456789".
            if (senderId.Length == 20)
            {
                senderInn = senderId.Substring(0, 10);
                senderKpp = senderId.Substring(11, 9);
            }
            else
            {
                senderInn = senderId;
            }
            var ifns = match.Groups["ifns"].Value;
            var mri = match.Groups["mri"].Value;
            var year = match.Groups["year"].Value;
            var numberDoc = match.Groups["numberDoc"].Value;

            // A validation error from the constructor becomes a false result, with result left
            // null.
            try
            {
                result = new FileNameFormat3(senderInn, senderKpp, ifns, mri, year, numberDoc, senderId);
            }
            catch (ArgumentException)
            {
                return false;
            }
            return true;
        }

        private readonly string senderId;
        private string ifns;
        private string mri;
        private string numberDoc;
        private string senderInn;
        private string senderKpp;
        private string year;
    }
}
