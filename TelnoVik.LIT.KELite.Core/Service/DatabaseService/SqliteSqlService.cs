/*
 * Backs the local kind of database with an SQLite file at the setting's data source, resolved to a
 * full path against the current directory. Creating the database only opens a connection, and
 * opening it makes SQLite create the empty file. Mappings and SQL are shared with the server kind
 * through the base class.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using NHibernate.Cfg;
using NHibernate.Dialect;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Tools.DBSettings;

namespace TelnoVik.LIT.KELite.Core.Service.DatabaseService
{
    /// <summary>
    /// The local database file (ServerTypes.MsSqlce): an SQLite file opened through Mono.Data.Sqlite, ids kept as
    /// text so that given SQL can compare them with quoted ids.
    /// </summary>
    public class SqliteSqlService : SqlService
    {
        public SqliteSqlService(DbSetting setting)
            : base(setting)
        {
            if (string.IsNullOrEmpty(setting.DataSource))
                throw new ArgumentException("Не задан файл базы данных", nameof(setting));
        }

        public string FilePath => Path.GetFullPath(Setting.DataSource);

        /// <summary>
        /// BinaryGUID=False stores GUIDs as text, and foreign key enforcement is off for every
        /// connection.
        /// </summary>
        public override string ConnectionString => "Data Source=" + FilePath + ";Version=3;BinaryGUID=False;Foreign Keys=False";

        public override bool HasDatabase() => File.Exists(FilePath);

        public override void CreateDbEmptyIfNotExists(Func<bool> confirmCreate)
        {
            if (HasDatabase() || !confirmCreate())
                return;
            // The folder has to exist first, because SQLite creates the file but not the folders
            // above it.
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            using (OpenConnection())
            {
            }
        }

        public override IDbConnection OpenConnection()
        {
            var connection = MonoSqliteDriver.CreateSqliteConnection(ConnectionString);
            connection.Open();
            return connection;
        }

        /// <summary>
        /// A missing file answers false before any connection is opened, since opening one would
        /// create an empty file.
        /// </summary>
        public override bool TableExists(string tableName) =>
            HasDatabase() && Convert.ToInt64(Query("select count(*) from sqlite_master where type = 'table' and name = @name", new Dictionary<string, object> {{"@name", tableName}})[0][0]) > 0;

        protected override void Configure(Configuration configuration)
        {
            configuration.SetProperty(NHibernate.Cfg.Environment.Dialect, typeof(SQLiteDialect).AssemblyQualifiedName);
            configuration.SetProperty(NHibernate.Cfg.Environment.ConnectionDriver, typeof(MonoSqliteDriver).AssemblyQualifiedName);
            // HQL true and false are sent as 1 and 0.
            configuration.SetProperty(NHibernate.Cfg.Environment.QuerySubstitutions, "true=1;false=0");
        }
    }
}
