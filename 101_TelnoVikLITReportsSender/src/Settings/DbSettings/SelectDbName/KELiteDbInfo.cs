/*
 * Immutable pair of a database name and the KELite version read from that database, with both
 * values set only by the constructor.
 */
using System;
using System.Data.SqlClient;

namespace TelnoVik.LIT.ReportsSender.Settings.DbSettings.SelectDbName
{
    public class KELiteDbInfo
    {
        public string DbName { get; private set; }
        public string Version { get; private set; }

        public KELiteDbInfo(string dbName, string version)
        {
            DbName = dbName;
            Version = version;
        }
    }
}
