/*
 * Describes a period for one all-forms file, with a description and a reason; the DatePeriod it
 * builds drops time parts and throws ArgumentException if begin's date is after end's.
 */
using System;
using System.Diagnostics;
using Kontur.FormsClassification;

namespace Kontur.FormsClassification
{
    [DebuggerDisplay("{Period}", Name = "{AllFormsFileName}")]
    public class FormPeriod
    {
        public FormPeriod(string allformsFileName, string description, DateTime begin, DateTime end, string reason)
        {
            AllFormsFileName = allformsFileName;
            Description = description;
            Period = new DatePeriod(begin, end);
            Reason = reason;
        }

        public string AllFormsFileName { get; }

        public string Description { get; }

        public DatePeriod Period { get; }

        public string Reason { get; }
    }
}
