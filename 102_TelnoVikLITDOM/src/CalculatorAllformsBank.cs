/*
 * Adds bank-reporting checks on top of CalculatorAllforms. Most of them return true for empty
 * input, leaving emptiness to separate rules, and otherwise test fixed character positions,
 * regular expressions or check digits. GetINN and GetKPP are overridden to read the ИдФайл
 * identifier instead of Идентификатор_документа, and they return an empty string rather than null
 * when it is missing.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace TelnoVik.LIT.DOM
{
    public class CalculatorAllformsBank : CalculatorAllforms
    {
        protected bool CheckSeriesNumber(string seriesNumer, string kppKO, string messageDate)
        {
            if (seriesNumer == string.Empty || kppKO == string.Empty || messageDate == string.Empty)
                return true;
            // Series positions 0–1 must equal the first two KPP digits, and series positions 4–5
            // must equal characters 8–9 of the date, which are the last two year digits in
            // dd.MM.yyyy.
            return ((seriesNumer.Substring(0, 2) == kppKO.Substring(0, 2)) && (seriesNumer.Substring(4, 2) == messageDate.Substring(8, 2)));
        }

        protected bool CheckAccountNumber(string accountNumber)
        {
            if (accountNumber == string.Empty)
                return true;
            // The number must be exactly 20 digits; an empty number passes.
            var regex = new Regex("^\\d{20}$");
            return regex.IsMatch(accountNumber);
        }

        protected bool CompareDates(string Date1, string Date2)
        {
            var dateRegex = new Regex("^\\d{2}\\.\\d{2}\\.\\d{4}$");
            // A value not in dd.MM.yyyy form passes, so format errors are left to other checks.
            if (!dateRegex.IsMatch(Date1) || !dateRegex.IsMatch(Date2) || Date1 == string.Empty || Date2 == string.Empty)
                return true;
            // fr-FR reads the day first, matching the pattern above. A well-formed but impossible
            // date such as 31.02 raises FormatException and fails.
            IFormatProvider culture = new CultureInfo("fr-FR", true);
            int comparerResult;

            try
            {
                comparerResult = DateTime.Parse(Date1, culture).CompareTo(DateTime.Parse(Date2, culture));
            }
            catch (FormatException)
            {
                return false;
            }

            // True when Date1 is not later than Date2.
            return comparerResult <= 0;
        }

        protected bool CheckOGRNControlOrder(string ogrn)
        {
            if (ogrn == string.Empty)
                return true;  
            // Accepts 13 or 15 digits, provided they are not all zeros or all ones.
            var regex = new Regex(@"^((?!0{13})(?!1{13})\d{13}|(?!0{15})(?!1{15})\d{15})$");
            if (regex.IsMatch(ogrn))
            {
                var lenght = ogrn.Length;
                // The number without its last digit is taken modulo 11 for 13 digits, or modulo 13
                // for 15 digits. That remainder's last digit must equal the final digit: for
                // "1000000000000", 10^11 % 11 = 10, and 10 % 10 = 0 matches the trailing 0.
                var DRightControlDigit = (int)(long.Parse(ogrn.Substring(0, lenght - 1)) % (lenght - 2));
                return ((int.Parse(ogrn.Substring(lenght - 1))) == (DRightControlDigit % 10));
            }
            return false;
            
        }
        protected bool CheckOgrnLength(string ogrn, string innNp, int innNpLength)
        {
            if (!CheckInnNP(innNp))
                return true;
            // An invalid INN passes. When the INN has the given length, the OGRN must be three
            // characters longer, so a 10-character INN needs a 13-character OGRN.
            return (innNp.Length != innNpLength || ogrn.Length == innNpLength + 3);
        }

        protected bool CheckKppNPForBrunch(string kppNP)
        {
            if(kppNP == string.Empty)
                return true;
            var regex = new Regex("^(?!0{9})(?!1{9})\\d{9}$");
            if (!regex.IsMatch(kppNP))
                return false;
            // Digits 5–6 must not be any of 02, 03, 31, 32, 04 or 05.
            var specialTreatmentCasesRegex = new Regex("^\\d{4}((?!02|03|31|32|04|05)\\d{2})\\d{3}$");
            return specialTreatmentCasesRegex.IsMatch(kppNP);
        }
        protected bool CheckKppNPStructure(string kppNp, string idPol)
        {
            if (kppNp == string.Empty || idPol == string.Empty)
                return true;
            // Requires six digits followed by 001, the first four digits equal to idPol, and
            // digits 5–6 equal to 01 or at least 50.
            var regex = new Regex("^\\d{6}((?=001)\\d{3})$");
            return regex.IsMatch(kppNp) && kppNp.Substring(0, 4) == idPol &&
                   (int.Parse(kppNp.Substring(4, 2)) == 1 || 
                    int.Parse(kppNp.Substring(4, 2)) >= 50);
        }

        protected bool CheckKppNPEmptiness(string kppNp, string innNp)
        {
            if (!CheckInnNP(innNp))
                return true;
            // Only 5- or 10-digit INNs require a non-empty KPP; 12-digit INNs and invalid INNs
            // pass.
            return (innNp.Length != 5 && innNp.Length != 10) || kppNp != string.Empty;
        }

        protected bool CheckInnKio(string value)
        {
            return ControlDigitChecker.CheckInn(value);
        }

        private static bool CheckInnNP(string innNp)
        {
            var regex = new Regex("^(?:\\d{5}|\\d{10}|\\d{12})$");
            return regex.IsMatch(innNp);
        }

        protected override string GetKPP()
        {
            var id = GetValueIfExists("//ИдФайл");
            var kpp = "";
            // Takes positions 12–20 of ИдФайл; the result is empty when the identifier is missing
            // or that slot holds the asterisk filler.
            if (id != ""  && id.Substring(12,9) != "*********")
            {
                kpp = id.Substring(12,9);
            }
            return kpp;
        }

        protected override string GetINN()
        {
            var id = GetValueIfExists("//ИдФайл");
            var inn = "";
            if (id != "")
            {
                // Two asterisks at positions 10–11 mark a 10-digit INN; otherwise all 12 leading
                // characters are taken.
                if (id.Substring(10, 2) == "**")
                {
                    inn = id.Substring(0, 10);
                }
                else
                {
                    inn = id.Substring(0, 12);
                }
            }
            return inn;
        }

        protected bool CheckAccountCode(string accountCode, string accountNumber)
        {
            if (accountCode == string.Empty || accountNumber == string.Empty)
                return true;
            // An invalid account number passes here, since CheckAccountNumber reports it. "810" at
            // positions 5–7 requires code "0"; anything else requires code "1".
            if (!CheckAccountNumber(accountNumber))
                return true;
            if (accountNumber.Substring(5, 3) == "810")
                return accountCode == "0";
            return accountCode == "1";
        }

        protected bool CheckCodeNOB(string codeNOB)
        {
            // The pattern is not anchored, so it fails whenever two digits followed by "00" appear
            // anywhere: "1200" fails and "1234" passes.
            var regex = new Regex(@"\d{2}0{2}");
            return !regex.IsMatch(codeNOB);
        }

        protected bool CheckYears(string yearShort, string openDate)
        {
            if (openDate == string.Empty || yearShort == string.Empty)
                return true;
            // Compares yearShort with the last two characters of openDate.
            return yearShort == openDate.Substring(openDate.Length-2);
        }

        protected bool ControlKey(string bik, string accountNumber)
        {
            if (accountNumber == string.Empty || !CheckAccountNumber(accountNumber))
                return true;
            // The weights 7, 1, 3 repeat across 23 positions.
            var sequence = new[] { 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1 };
            var C = new int[sequence.Length];
            var crc = new int[C.Length];
            var controlSum = 0;

            // Three BIK characters from position 6, or "0" plus positions 4–5 when those three are
            // "000", followed by the 20 account digits, fill all 23 weights.
            var bikLessTwoDigits = bik.Substring(6);
            if (bikLessTwoDigits == "000")
                bikLessTwoDigits = "0" + bik.Substring(4, 2);
            var controlValue = bikLessTwoDigits + accountNumber;

            var controlValueLenght = controlValue.Length;
            for (var i = 0; i < controlValueLenght; i++)
                C[i] = int.Parse(controlValue[i].ToString());
            // The last digit of each weighted product is summed, and the total must be divisible
            // by 10.
            for (var i = 0; i < controlValueLenght; i++)
            {
                crc[i] = C[i] * sequence[i];
                controlSum += int.Parse(crc[i].ToString().Substring(crc[i].ToString().Length - 1));
            }
            return controlSum % 10 == 0;
        }

        protected bool CheckSpace(string fam)
		{
			// Only a plain space character fails the check.
			var reg = new Regex("( )");
        	return !reg.IsMatch(fam);			
		}
    }
}
