/*
 * Maps Sunday-first DayOfWeek to Monday-first 0–6: Monday 0, Sunday 6.
 */
using System;

namespace Backyard.Extensions;

public static class DayOfWeekExtensions
{
    public static int ToISO(this DayOfWeek dayOfWeek) => ((int)dayOfWeek + 6) % 7;
}
