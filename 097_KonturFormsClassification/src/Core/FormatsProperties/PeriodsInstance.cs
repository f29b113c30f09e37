/*
 * Mutable holder for one period: its begin and end dates, its code as a number and as a string,
 * and the year text.
 */
using System;

namespace Kontur.FormsClassification.Core.FormatsProperties
{
    public class PeriodsInstance
    {
        public DateTime PeriodBegin { get; set; }

        public DateTime PeriodEnd { get; set; }

        public int PeriodCode { get; set; }

        public string PeriodCodeString { get; set; }

        /// <summary>
        /// Год, необходимый для формирования отчётного года
        /// </summary>
        public string DateYear { get; set; }
    }
}
