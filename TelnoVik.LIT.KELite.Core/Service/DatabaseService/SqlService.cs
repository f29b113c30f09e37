/*
 * Holds what both kinds of database share. Subclasses supply the connection string, the connection
 * and, through Configure, the dialect and driver. This class builds the NHibernate configuration
 * and session factory from them and runs parameterized SQL. Each Execute or Query call opens its
 * own connection and disposes of it before returning. Session factories are cached for the whole
 * process by connection string, so services built on equal settings share one factory.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using NHibernate;
using NHibernate.Cfg;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Tools.DBSettings;

namespace TelnoVik.LIT.KELite.Core.Service.DatabaseService
{
    /// <summary>What the two kinds of database share: configuration, session factory and parameterized SQL.</summary>
    public abstract class SqlService : ISqlService
    {
        /// <summary>
        /// Because GetOrAdd may run its value factory more than once under contention, wrapping
        /// each factory in Lazy ensures that only one session factory is ever built per connection
        /// string.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Lazy<ISessionFactory>> sessionFactories =
            new ConcurrentDictionary<string, Lazy<ISessionFactory>>();

        protected SqlService(DbSetting setting)
        {
            Setting = setting ?? throw new ArgumentNullException(nameof(setting));
        }

        public DbSetting Setting { get; }
        public abstract string ConnectionString { get; }

        public abstract bool HasDatabase();
        public abstract void CreateDbEmptyIfNotExists(Func<bool> confirmCreate);
        public abstract IDbConnection OpenConnection();
        public abstract bool TableExists(string tableName);
        protected abstract void Configure(Configuration configuration);

        public Configuration CreateConfiguration()
        {
            var configuration = new Configuration();
            Configure(configuration);
            // The connection string comes from the subclass, so for SQL Server it carries the
            // decoded password.
            configuration.SetProperty(NHibernate.Cfg.Environment.ConnectionString, ConnectionString);
            // With none, NHibernate neither reads the database's reserved words nor quotes names
            // by them.
            configuration.SetProperty(NHibernate.Cfg.Environment.Hbm2ddlKeyWords, "none");
            configuration.AddMapping(MappingsProvider.CreateMapping());
            return configuration;
        }

        /// <summary>
        /// A changed setting gives a new connection string and therefore a new factory; factories
        /// for earlier strings stay in the cache.
        /// </summary>
        public ISessionFactory GetSessionFactory() =>
            sessionFactories.GetOrAdd(ConnectionString, _ => new Lazy<ISessionFactory>(() => CreateConfiguration().BuildSessionFactory())).Value;

        public int Execute(string sql, IDictionary<string, object> parameters = null)
        {
            using (var connection = OpenConnection())
            using (var command = CreateCommand(connection, sql, parameters))
                return command.ExecuteNonQuery();
        }

        /// <summary>
        /// All rows are read before the connection closes, so the caller gets detached arrays. Each
        /// array holds the values in column order, with DBNull for an SQL NULL; an empty result
        /// gives an empty list.
        /// </summary>
        public List<object[]> Query(string sql, IDictionary<string, object> parameters = null)
        {
            var rows = new List<object[]>();
            using (var connection = OpenConnection())
            using (var command = CreateCommand(connection, sql, parameters))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    rows.Add(row);
                }
            }
            return rows;
        }

        protected static IDbCommand CreateCommand(IDbConnection connection, string sql, IDictionary<string, object> parameters)
        {
            var command = connection.CreateCommand();
            command.CommandText = sql;
            // A null dictionary means no parameters. A null value is sent as DBNull.Value, because
            // a null Value would leave the parameter without a value.
            foreach (var parameter in parameters ?? new Dictionary<string, object>())
            {
                var dbParameter = command.CreateParameter();
                dbParameter.ParameterName = parameter.Key;
                dbParameter.Value = parameter.Value ?? DBNull.Value;
                command.Parameters.Add(dbParameter);
            }
            return command;
        }
    }
}
