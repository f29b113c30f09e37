/*
 * Lists the databases on the configured SQL Server that hold a KELite version record. It first
 * connects without an initial catalog to read the server's database list and drops names the
 * detector marks as system databases. It then opens a separate connection to each remaining
 * database and reads the KELite row from ComponentVersions. A database that lacks the table or
 * row, or fails to open, is logged and skipped, so one bad database never fails the whole list.
 * Known connection errors met while listing become SqlServerConnectException with a user-facing
 * message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using JetBrains.Annotations;
using KE.API;
using log4net;
using TelnoVik.LIT.KELite.Tools.DBSettings;
using TelnoVik.LIT.KELite.Tools.DBSettings.Services;
using TelnoVik.LIT.KELite.Tools.DbService;
using TelnoVik.LIT.KELite.Tools.Extensions;

namespace TelnoVik.LIT.ReportsSender.Settings.DbSettings.SelectDbName
{
    public class KELiteDbInfosProvider : IKELiteDbInfosProvider
    {
        private readonly DbSetting DbSettings;
        private readonly ILog log = LogManager.GetLogger("DbService");
        private readonly IMSSqlDBDetector msSqlDBDetector;
        private readonly IDBPasswordService dbPasswordService;

        /// <summary>
        /// The DbSetting is stored as given and only read when a connection string is built.
        /// </summary>
        public KELiteDbInfosProvider(DbSetting dbSettings, [NotNull] IMSSqlDBDetector msSqlDBDetector, [NotNull] IDBPasswordService dbPasswordService)
        {
            DbSettings = dbSettings;
            this.msSqlDBDetector = msSqlDBDetector ?? throw new ArgumentNullException(nameof(msSqlDBDetector));
            this.dbPasswordService = dbPasswordService ?? throw new ArgumentNullException(nameof(dbPasswordService));
        }

        public IList<KELiteDbInfo> GetKELiteDbInfos()
        {
            // An empty catalog connects to the login's default database, which is enough to read
            // the list of all databases.
            var connectionString = CreateConnectionString("");
            // The chain runs lazily until ToList, so databases are probed one by one in schema
            // order, and nulls are the ones FindKELiteDbInfo rejected.
            return GetDbNames(connectionString)
                .Where(name => !msSqlDBDetector.IsSystemDB(name))
                .Select(FindKELiteDbInfo)
                .Where(info => info != null)
                .ToList();
        }

        private string CreateConnectionString(string dbName)
        {
            var connectionStringBuilder = new SqlConnectionStringBuilder
                {
                    DataSource = DbSettings.DataSource,
                    InitialCatalog = dbName,
                    IntegratedSecurity = DbSettings.IntegratedSecurity
                };
            // With integrated security, the user and password stay unset in the builder.
            if (!DbSettings.IntegratedSecurity)
            {
                connectionStringBuilder.UserID = DbSettings.UserId;
                // The password is decoded on every build: once for the list and once per candidate
                // database.
                connectionStringBuilder.Password = dbPasswordService.Decode(DbSettings.EncodedPassword);
            }
            return connectionStringBuilder.ConnectionString;
        }

        /// <summary>
        /// Reads the database_name column of the connection's "Databases" schema collection.
        /// </summary>
        private IList<string> GetDbNames(string connectionString)
        {
            var list = new List<string>();
            using (var connection = new SqlConnection(connectionString))
            {
                try
                {
                    connection.Open();
                    var schema = connection.GetSchema("Databases");
                    foreach (DataRow row in schema.Rows)
                    {
                        var databaseName = row["database_name"].ToString();
                        list.Add(databaseName);
                    }
                }
                catch (SqlException exception)
                {
                    // Error numbers -1, 53 and 18456 get readable messages, while any other
                    // SqlException is logged and rethrown unchanged.
                    var number = exception.Number;
                    switch (number)
                    {
                        case -1:
                            throw new SqlServerConnectException("По адресу " + connection.DataSource + " не найден SQL-сервер. Убедитесь, что адрес введён правильно", exception);
                        case 53:
                            throw new SqlServerConnectException(connection.DataSource + " не является корректным адресом SQL-сервера", exception);
                        case 18456:
                            throw new SqlServerConnectException("Неправильная пара Пользователь-Пароль", exception);
                        default:
                            log.Error(exception);
                            throw;
                    }
                }
                catch (Exception exception)
                {
                    // Other failures are only logged, and the names gathered so far are returned,
                    // which may be an empty list.
                    log.Error(exception);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns null when the table or the KELite row is missing, when the value is not a
        /// string, or when any exception occurs (that exception is logged).
        /// </summary>
        private KELiteDbInfo FindKELiteDbInfo(string dbName)
        {
            using (var connection = new SqlConnection(CreateConnectionString(dbName)))
            {
                try
                {
                    connection.Open();
                    if (!DoesTableExist(connection, "ComponentVersions"))
                        return null;

                    const string sql = @"SELECT ComponentVersion FROM ComponentVersions where ComponentName='KELite'";
                    var command = new SqlCommand(sql, connection);
                    // ExecuteScalar returns null for no row and DBNull for a NULL value, and the
                    // cast turns both, or any non-string value, into null.
                    var versionName = command.ExecuteScalar() as string;
                    if (versionName == null)
                        return null;

                    return new KELiteDbInfo(dbName, versionName);
                }
                catch (Exception exception)
                {
                    log.Error(exception);
                    return null;
                }
            }
        }

        /// <summary>
        /// Only TABLE_NAME is compared, via EqualsIgnoreCase, so a matching table in any schema
        /// counts.
        /// </summary>
        private bool DoesTableExist(SqlConnection sqlConnection, string tablename)
        {
            var schema = sqlConnection.GetSchema("Tables");
            foreach (DataRow row in schema.Rows)
            {
                if (row["TABLE_NAME"].ToString().EqualsIgnoreCase(tablename))
                    return true;
            }
            return false;
        }
    }
}
