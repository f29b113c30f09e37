using System.Collections.Generic;
using System.Data;
using NHibernate;
using NHibernate.Cfg;
using TelnoVik.LIT.KELite.Tools.DBSettings;
using TelnoVik.LIT.KELite.Tools.DbService;

namespace TelnoVik.LIT.KELite.Core.Service.DatabaseService
{
    /// <summary>
    /// The program's database as its settings name it: whether it exists, its NHibernate configuration and session
    /// factory, and plain SQL with parameters for the schema upgrade and the fixes.
    /// </summary>
    public interface ISqlService : IDbService
    {
        DbSetting Setting { get; }
        string ConnectionString { get; }
        /// <summary>The NHibernate configuration of the database with the mappings of every persisted class.</summary>
        Configuration CreateConfiguration();
        /// <summary>One session factory for the database, built once.</summary>
        ISessionFactory GetSessionFactory();
        IDbConnection OpenConnection();
        int Execute(string sql, IDictionary<string, object> parameters = null);
        List<object[]> Query(string sql, IDictionary<string, object> parameters = null);
        bool TableExists(string tableName);
    }
}
