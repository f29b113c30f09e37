/*
 * Immutable date range whose constructor rejects a start later than the end. If either bound is
 * null the lifted comparison is false, so open-ended ranges pass.
 */
using JetBrains.Annotations;

namespace TelnoVik.Talk.Common.Date;

[UsedImplicitly]
public class DatePeriod
{
    public DateTime? StartDate { get; }
    public DateTime? EndDate { get; }

    public DatePeriod(DateTime? startDate, DateTime? endDate)
    {
        if (startDate > endDate)
        {
            throw new ArgumentException("Дата начала не может быть больше даты окончания");
        }

        StartDate = startDate;
        EndDate = endDate;
    }
}
