using System;

namespace TelnoVik.LIT.KELite.Core.DBHelpers
{
    /// <summary>The least date both databases keep (SQL Server's datetime begins in 1753): "no date" in a column that must have one.</summary>
    public static class DbDateTime
    {
        public static readonly DateTime MinValue = new DateTime(1753, 1, 1);

        public static bool IsMinimum(DateTime value) => value <= MinValue;
    }

    public static class DbDateTimeExtensions
    {
        /// <summary>The date is the database's "no date" (<see cref="DbDateTime.MinValue"/> or earlier).</summary>
        public static bool IsMinimunDb(this DateTime value) => DbDateTime.IsMinimum(value);
    }
}
