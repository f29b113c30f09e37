using System;
using System.Data;
using NHibernate.Driver;

namespace TelnoVik.LIT.KELite.Core.Service.NH
{
    /// <summary>
    /// NHibernate's driver for SQLite through Mono's Mono.Data.Sqlite (part of mono-complete), loaded by name, so the
    /// program needs no compile-time reference to it.
    /// </summary>
    public class MonoSqliteDriver : ReflectionBasedDriver
    {
        private const string AssemblyName = "Mono.Data.Sqlite, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756";
        private const string ConnectionTypeName = "Mono.Data.Sqlite.SqliteConnection";
        private const string CommandTypeName = "Mono.Data.Sqlite.SqliteCommand";

        public MonoSqliteDriver()
            : base(AssemblyName, ConnectionTypeName, CommandTypeName)
        {
        }

        /// <summary>An unopened connection of Mono.Data.Sqlite.</summary>
        public static IDbConnection CreateSqliteConnection(string connectionString)
        {
            var type = Type.GetType(ConnectionTypeName + ", " + AssemblyName, true);
            return (IDbConnection)Activator.CreateInstance(type, connectionString);
        }

        public override bool UseNamedPrefixInSql => true;
        public override bool UseNamedPrefixInParameter => true;
        public override string NamedPrefix => "@";
        public override bool SupportsMultipleOpenReaders => false;
        public override bool SupportsMultipleQueries => true;
        public override bool SupportsNullEnlistment => false;
        public override bool HasDelayedDistributedTransactionCompletion => true;
    }
}
