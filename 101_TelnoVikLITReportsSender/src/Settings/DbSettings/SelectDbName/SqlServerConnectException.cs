/*
 * Exception for failed SQL Server connections, keeping the message and the original cause as its
 * inner exception.
 */
using System;

namespace TelnoVik.LIT.ReportsSender.Settings.DbSettings.SelectDbName
{
    public class SqlServerConnectException : Exception
    {
        public SqlServerConnectException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
