/*
 * Collects selected 'code:value' requisites from a report and turns them into a
 * PropertiesCollection of named values. AddRequisite stores only codes from a fixed set, so
 * everything else in the file is dropped. Build then reads the stored values, derives INN and KPP
 * from ИдФайл, builds the period and description texts, and takes FormCode from the format. A code
 * that was never seen comes back from the StringDictionary as null.
 */
namespace TelnoVik.LIT.DOM.FastChecker
{
    using System.Collections.Generic;
    using System.Collections.Specialized;

    internal class PropertiesCollectionBuilder
    {
        private readonly FormatDescription format;
        private readonly HashSet<string> necessaryRequisites;
        private readonly StringDictionary requisites;

        public PropertiesCollectionBuilder(FormatDescription format)
        {
            this.format = format;
            // Only these codes are stored. Any code that Build reads must be in this set, or its
            // property will always be null.
            necessaryRequisites = new HashSet<string>(
                                           new[] 
                                           { 
                                               "КНД",
                                               "ВерФОтч",
                                               "КППЮЛ",
                                               "КППОП",
                                               "ИдПол",
                                               "НаимФОтч",
                                               "ПризПериодОтч",
                                               "ПризВидДок",
                                               "НомерКорр",
                                               "ГодПериодОтч",
                                               "НомерПериодОтч",
                                               "ДокПредст",
                                               "ТипИнф",
                                               "ИдФайл"
                                           });
            requisites = new StringDictionary();
        }

        public void AddRequisite(string code, string value)
        {
            if (IsNecessary(code))
                SaveRequisite(code, value);
        }

        /// <summary>
        /// Each call computes every value afresh from the stored requisites and changes no state.
        /// </summary>
        public PropertiesCollection Build()
        {
            return new PropertiesCollection
                {
                    { "INN", GetInn() },
                    { "KPP", GetKpp() },
                    { "IDPol", requisites["ИдПол"] },
                    { "FormName", requisites["НаимФОтч"] },
                    { "AccountDescription", GetAccountDescription() },
                    { "AccountingPeriod", GetAccountPeriodDescription() },
                    { "FormCode", format.LegacyCode },
                    { "IsMonthForm", GetIsMonthForm() },
                    { "KND", requisites["КНД"] },
                    { "FormVersion", requisites["ВерФОтч"] },
                    { "YearOfAccountingPeriod", requisites["ГодПериодОтч"] },
                    { "NomerPeriodOtch", requisites["НомерПериодОтч"] },
                    { "PrizPeriodOtch", requisites["ПризПериодОтч"] },
                    { "PrizVidDok", requisites["ПризВидДок"] },
                    { "NumKorr", requisites["НомерКорр"] },
                    { "CollectedKpp", GetCollectedKpp() },
                    { "TypeInf", requisites["ТипИнф"] },
                };
        }

        private void SaveRequisite(string code, string value)
        {
            // A requisite that repeats in the report keeps its last value.
            // Keys are also case-insensitive.
            requisites[code] = value;
        }

        private bool IsNecessary(string code)
        {
            return necessaryRequisites.Contains(code);
        }

        private string GetIsMonthForm()
        {
            // Yields the lowercase text 'true' when ПризПериодОтч is exactly '1', and 'false'
            // otherwise, including when it is missing.
            return (requisites["ПризПериодОтч"] == "1").ToString().ToLower();
        }

        private string GetCollectedKpp()
        {
            // '210' uses КППЮЛ. '220' and '221' use КППОП and fall back to КППЮЛ only when КППОП
            // is absent, not when it is empty. Any other or missing ДокПредст gives null.
            switch (requisites["ДокПредст"])
            {
                case "210":
                    return requisites["КППЮЛ"];
                case "220":
                case "221":
                    return requisites["КППОП"] ?? requisites["КППЮЛ"];
                default:
                    return null;
            }
        }

        private string GetInn()
        {
            string idFile = requisites["ИдФайл"];
            string result = string.Empty;

            // Characters 10 and 11 decide the length: for an ИдФайл starting '1234567890**' the
            // INN is '1234567890', otherwise it is the first 12 characters. ИдФайл needs at least
            // 12 characters here or Substring throws.
            if (!string.IsNullOrEmpty(idFile))
            {
                if (idFile.Substring(10, 2) == "**")
                    result = idFile.Substring(0, 10);
                else
                    result = idFile.Substring(0, 12);
            }

            return result;
        }

        private string GetKpp()
        {
            string idFile = requisites["ИдФайл"];

            // The KPP is the nine characters starting at index 12. Nine asterisks there mean no
            // KPP, so null is returned, as it is for a missing or empty ИдФайл.
            if (!string.IsNullOrEmpty(idFile) && idFile.Substring(12, 9) != "*********")
                return idFile.Substring(12, 9);
            else
                return null;
        }

        private string GetAccountDescription()
        {
            // A missing КНД concatenates as empty text, so the code part can be blank.
            return "код: " + requisites["КНД"] + 
                "; признак вида документа: " + GetDocumentSign() + 
                "; период отчетности: " + GetAccountPeriodDescription();
        }

        private string GetAccountPeriodDescription()
        {
            string accountYear = requisites["ГодПериодОтч"];

            if (string.IsNullOrEmpty(accountYear))
                accountYear = "реквизит не заполнен";

            string accountPeriodNumberPart = string.Empty;
            // A missing НомерПериодОтч leaves the part empty, but one that is present with an
            // empty value gets the placeholder text.
            if (requisites["НомерПериодОтч"] != null)
            {
                accountPeriodNumberPart = requisites["НомерПериодОтч"];
                if (accountPeriodNumberPart == string.Empty)
                    accountPeriodNumberPart = "реквизит не заполнен";
            }

            // A null ПризПериодОтч matches no case, not even the empty one, and falls to the
            // default. For example, '3' with НомерПериодОтч '2' gives 'квартал 2, год ' followed
            // by the year.
            switch (requisites["ПризПериодОтч"])
            {
                case "0":
                case "":
                    return "год " + accountYear;
                case "1":
                    return "месяц " + accountPeriodNumberPart + ", год " + accountYear;
                case "2":
                    return "иной";
                case "3":
                    return "квартал " + accountPeriodNumberPart + ", год " + accountYear;
                case "6":
                    return "полугодие " + accountYear + " года";
                case "9":
                    return "9 месяцев " + accountYear + " года";
                default:
                    return "период не задан";
            }
        }

        private string GetDocumentSign()
        {
            string documentSing = requisites["ПризВидДок"];
            string correctionNum = requisites["НомерКорр"];

            // Only '1' and '3' are recognised. For '3', an empty or missing НомерКорр is replaced
            // by the placeholder text.
            switch (documentSing)
            {
                case "1":
                    return "первичный";
                case "3":
                    return "корректирующий; номер корректировки: " + (string.IsNullOrEmpty(correctionNum) ? "реквизит не заполнен" : correctionNum);
                default:
                    return "реквизит не задан";
            }
        }
    }
}
