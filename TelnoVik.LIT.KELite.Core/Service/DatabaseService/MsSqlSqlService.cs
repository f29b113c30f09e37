/*
 * Connects the program to a database on SQL Server. Every connection string is built from the
 * setting. Unless integrated security is on, the password is decoded by the password service.
 * Existence checks and database creation connect to master, since the named database may not exist
 * yet. Everything else connects to the named database, including Execute, Query and the NHibernate
 * session factory that the base class builds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using NHibernate.Cfg;
using NHibernate.Dialect;
using NHibernate.Driver;
using TelnoVik.LIT.KELite.Tools.DBSettings;
using TelnoVik.LIT.KELite.Tools.DBSettings.Services;
using TelnoVik.LIT.KELite.Tools.Security;

namespace TelnoVik.LIT.KELite.Core.Service.DatabaseService
{
    /// <summary>The database on a network server (ServerTypes.MsSql): SQL Server through System.Data.SqlClient.</summary>
    public class MsSqlSqlService : SqlService
    {
        private readonly IDBPasswordService passwordService;

        public MsSqlSqlService(DbSetting setting, IDBPasswordService passwordService)
            : base(setting)
        {
            this.passwordService = passwordService ?? throw new ArgumentNullException(nameof(passwordService));
            // The name is required because the normal connection string and the create statement
            // are both built from it; the base constructor has already rejected a null setting.
            if (string.IsNullOrEmpty(setting.Database))
                throw new ArgumentException("Не задано имя базы данных", nameof(setting));
        }

        public override string ConnectionString => BuildConnectionString(Setting.Database);

        public override bool HasDatabase()
        {
            // db_id returns NULL for an unknown name, and that NULL arrives as DBNull; any id
            // means the database exists.
            using (var connection = OpenServerConnection())
            using (var command = CreateCommand(connection, "select db_id(@name)", new Dictionary<string, object> {{"@name", Setting.Database}}))
                return !(command.ExecuteScalar() is DBNull);
        }

        public override void CreateDbEmptyIfNotExists(Func<bool> confirmCreate)
        {
            if (HasDatabase() || !confirmCreate())
                return;
            // A database name cannot be passed as a parameter to create database. QuoteIdentifier
            // wraps it in brackets and doubles any closing bracket.
            using (var connection = OpenServerConnection())
            using (var command = CreateCommand(connection, "create database " + new SqlCommandBuilder().QuoteIdentifier(Setting.Database), null))
                command.ExecuteNonQuery();
        }

        public override IDbConnection OpenConnection()
        {
            var connection = new SqlConnection(ConnectionString);
            connection.Open();
            return connection;
        }

        /// <summary>
        /// This matches the table name in any schema, and Query returns a single row holding the
        /// count.
        /// </summary>
        public override bool TableExists(string tableName) =>
            Convert.ToInt64(Query("select count(*) from INFORMATION_SCHEMA.TABLES where TABLE_NAME = @name", new Dictionary<string, object> {{"@name", tableName}})[0][0]) > 0;

        protected override void Configure(Configuration configuration)
        {
            configuration.SetProperty(NHibernate.Cfg.Environment.Dialect, typeof(MsSql2008Dialect).AssemblyQualifiedName);
            configuration.SetProperty(NHibernate.Cfg.Environment.ConnectionDriver, typeof(SqlClientDriver).AssemblyQualifiedName);
        }

        /// <summary>
        /// It connects to master so that HasDatabase and CreateDbEmptyIfNotExists work before the
        /// named database exists.
        /// </summary>
        private IDbConnection OpenServerConnection()
        {
            var connection = new SqlConnection(BuildConnectionString("master"));
            connection.Open();
            return connection;
        }

        private string BuildConnectionString(string database)
        {
            var builder = new SqlConnectionStringBuilder {DataSource = Setting.DataSource, InitialCatalog = database, IntegratedSecurity = Setting.IntegratedSecurity};
            // With integrated security the process's Windows account is used, so no user or
            // password is set; otherwise a null user id becomes an empty string.
            if (!Setting.IntegratedSecurity)
            {
                builder.UserID = Setting.UserId ?? "";
                builder.Password = passwordService.Decode(Setting.EncodedPassword);
            }
            return builder.ConnectionString;
        }
    }
}
