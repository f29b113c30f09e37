/*
 * Result of picking a start time. The constructor marks it selected, while the default struct
 * value leaves the flag false and the time at its default.
 */
using System;

namespace TelnoVik.LIT.ReportsSender.Jobs
{
    public struct SelectedPackageFirstTimeResult
    {
        public SelectedPackageFirstTimeResult(DateTime selectedStartDateTime)
        {
            IsStartDateTimeSelected = true;
            SelectedStartDateTime = selectedStartDateTime;
        }

        public readonly bool IsStartDateTimeSelected;
        public readonly DateTime SelectedStartDateTime;
    }
}
