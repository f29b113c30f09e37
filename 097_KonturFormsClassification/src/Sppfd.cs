/*
 * Checks whether a reporting period fits the validity period recorded for a form, keyed by its
 * integer gfv. The constructor loads each form's period once through SppfdReader into a dictionary
 * that every lookup then reads. The CheckResultSppfd overloads first resolve the form with a
 * GetItem helper, which returns a ready result when no single record is found and null otherwise.
 * Only on null does IsValidPeriodInternal compare the dates and pick an error or a warning
 * message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kontur.FormsClassification.Exceptions;
using Kontur.FormsClassification.Trash;
using Vostok.Logging.Abstractions;

namespace Kontur.FormsClassification
{
    public class Sppfd : ISppfd
    {
        private readonly IClassificationTrash classificationTrash;
        /// <summary>
        /// Filled once in the constructor and only read afterwards; it holds only forms whose begin
        /// or end date parsed and whose file name could be resolved.
        /// </summary>
        private readonly Dictionary<int, FormPeriod> periods;
        public Sppfd(IClassification classification, IClassificationTrash classificationTrash, ILog log)
        {
            this.classificationTrash = classificationTrash;
            periods = SppfdReader.ReadFromFormProperties(classification, this.classificationTrash, log);
        }
        
        /// <summary>
        /// Периоды действия всех конкретных форм из классификации
        /// </summary>
        /// <param name="gfv">gfv формы</param>
        /// <returns>Период действия конкретной формы из классификации</returns>
        /// <remarks>Если периода не существует, то метод вернет null</remarks>
        public FormPeriod GetPeriod(int gfv)
        {
            if (!periods.ContainsKey(gfv))
                return null;
            
            return periods[gfv];
        }
        
        /// <summary>
        /// Период действия формы по имени файла
        /// </summary>
        /// <param name="allFormsFileName">Имя файла формы</param>
        /// <returns>Период действия формы</returns>
        /// <remarks>Если периода не существует, то метод вернет null</remarks>
        [Obsolete("Пользуйтесь GFV")]
        public FormPeriod GetPeriod(string allFormsFileName)
        {
            // The file name is first mapped to a gfv by the trash lookup, so whatever that lookup
            // does for an unknown name happens before the period dictionary is consulted.
            return GetPeriod(classificationTrash.GetGFV(allFormsFileName));
        }

        /// <summary>
        /// Является ли период формы правильным с точки зрения СППФД
        /// </summary>
        /// <param name="gfv">GFV формы</param>
        /// <param name="checkingDatePeriod">Период(обычно период на который сдается отчетность)</param>
        /// <returns>Правильно ли указан период для формы с точки зрения СППФД</returns>
        /// <remarks>Если periods не содержит gfv, то метод вернет true</remarks>
        public bool IsValidPeriod(int gfv, DatePeriod checkingDatePeriod)
        {
            // An unknown form counts as valid, but a known form with no checking period counts as
            // invalid.
            var periodItem = GetPeriod(gfv);
            if (periodItem == null)
                return true;
            
            if (checkingDatePeriod == null)
                return false;

            var formPeriod = periodItem.Period;

            // The stored period is passed as it is here, so an end of DateTime.MinValue is not
            // widened the way IsValidPeriodInternal widens it.
            return CheckForInclusion(checkingDatePeriod, formPeriod);
        }
        
        public CheckResultSppfd IsValidPeriod(string allFormsName, DatePeriod checkingDatePeriod, bool checkYearOnly = false)
        {
            // GetItem yields a result only when the lookup fails, and its null lets ?? fall
            // through to the date check. That check gets null as the external message, so the
            // default text is used.
            return GetItem(allFormsName, out var item) ?? 
                   IsValidPeriodInternal(checkingDatePeriod, checkYearOnly, null, item);
        }

        public CheckResultSppfd IsValidPeriod(int gfv, DatePeriod checkingDatePeriod, bool checkYearOnly, string externalErrorMessage)
        {
            return GetItem(gfv, out var item) ?? 
                   IsValidPeriodInternal(checkingDatePeriod, checkYearOnly, externalErrorMessage, item);
        }

        private CheckResultSppfd IsValidPeriodInternal(DatePeriod checkingDatePeriod, bool checkYearOnly, string externalErrorMessage, FormPeriod item)
        {
            if (checkingDatePeriod == null)
                return new CheckResultSppfd(false, "Период не задан в реквизитах формы",ErrorLevelClassification.Warning);

            var periodCopy = item.Period;

            // An end equal to DateTime.MinValue is read as open-ended; a new DatePeriod is built,
            // so the stored item stays unchanged.
            if (periodCopy.End == DateTime.MinValue)
                periodCopy = new DatePeriod(periodCopy.Begin, DateTime.MaxValue);
            // An unset begin stays at DateTime.MinValue, so any earlier period passes.

            if (!CheckForInclusion(checkingDatePeriod, periodCopy, checkYearOnly))
                return GetCheckError(item, externalErrorMessage);

            return GetCheckInfo(item, externalErrorMessage);
        }

        /// <summary>
        /// By default only the checking period's End must fall in the form period, bounds included:
        /// with a form period of 2020-01-01..2020-12-31, a checking period of
        /// 2020-10-01..2020-12-31 passes. With checkYearOnly the two periods only need to overlap:
        /// 2020-07-01..2021-06-30 fails the default test but passes this one.
        /// </summary>
        private bool CheckForInclusion(DatePeriod checkingDatePeriod, DatePeriod formPeriod, bool checkYearOnly = false)
        {
            if (!checkYearOnly)
                return checkingDatePeriod.End >= formPeriod.Begin && checkingDatePeriod.End <= formPeriod.End;
            else
                return checkingDatePeriod.End >= formPeriod.Begin && checkingDatePeriod.Begin <= formPeriod.End;
        }

        private CheckResultSppfd GetItem(int gfv, out FormPeriod item)
        {
            item = null;
            if (!periods.ContainsKey(gfv))
                return new CheckResultSppfd(true,"Невозможно установить период действия формы (не найдено записей в справочнике периодов)",ErrorLevelClassification.Warning);

            item = periods[gfv];
            return null;
        }
        
        private CheckResultSppfd GetItem(string allFormsName, out FormPeriod item)
        {
            item = null;
            // Take(2) stops the scan after a second match, which is enough to tell a unique file
            // name from a duplicated one.
            var itemList = periods.Values
                .Where(i => i.AllFormsFileName == allFormsName)
                .Take(2).ToList();
            if (itemList.IsEmpty())
                return new CheckResultSppfd(true,
                    "Невозможно установить период действия формы (не найдено записей в справочнике периодов)",ErrorLevelClassification.Warning);
            if (itemList.IsMultiple())
                return new CheckResultSppfd(true,
                    "Невозможно установить период действия формы (найдено несколько записей в справочнике периодов)",ErrorLevelClassification.Warning);

            item = itemList.Single();
            return null;
        }

        /// <summary>
        /// The form's own Reason wins over both the external message and the description. Because
        /// ?? binds looser than +, a non-null external message replaces the whole default text.
        /// </summary>
        private CheckResultSppfd GetCheckError(FormPeriod item, string externalErrorMessage = null)
        {
            if (!string.IsNullOrEmpty(item.Reason))
                return new CheckResultSppfd(true, item.Reason, ErrorLevelClassification.Error);

            return new CheckResultSppfd(true, externalErrorMessage ?? "Период действия формы: " + item.Description, ErrorLevelClassification.Error);
        }

        /// <summary>
        /// Uses the same message precedence as GetCheckError, but for a period that passed it marks
        /// the result false at Warning level.
        /// </summary>
        private CheckResultSppfd GetCheckInfo(FormPeriod item, string externalErrorMessage = null)
        {
            if (!string.IsNullOrEmpty(item.Reason))
                return new CheckResultSppfd(false, item.Reason, ErrorLevelClassification.Warning);

            return new CheckResultSppfd(false, externalErrorMessage ?? "Период действия формы: " + item.Description,
                ErrorLevelClassification.Warning);
        }
    }
}
