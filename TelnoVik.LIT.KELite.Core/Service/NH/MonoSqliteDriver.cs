using System;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using NHibernate.Driver;
using NHibernate.SqlCommand;
using NHibernate.SqlTypes;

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

        /// <summary>
        /// The program's own SQL is written for the local database file's T-SQL: on SQLite, a "select top N" becomes a
        /// select that ends with "limit N" (at the end of the parentheses it stands in).
        /// </summary>
        public override DbCommand GenerateCommand(CommandType type, SqlString sqlString, SqlType[] parameterTypes)
        {
            var command = base.GenerateCommand(type, sqlString, parameterTypes);
            for (var top = TopClause.Match(command.CommandText); top.Success; top = TopClause.Match(command.CommandText))
            {
                var sql = command.CommandText;
                var end = top.Index + top.Length;
                for (var depth = 0; end < sql.Length && (sql[end] != ')' || depth > 0); end++)
                    depth += sql[end] == '(' ? 1 : sql[end] == ')' ? -1 : 0;
                command.CommandText = sql.Substring(0, top.Index) + "select " + sql.Substring(top.Index + top.Length, end - top.Index - top.Length)
                                      + " limit " + top.Groups[1].Value + sql.Substring(end);
            }
            return command;
        }

        private static readonly Regex TopClause = new Regex(@"\bselect\s+top\s+(\d+)\s+", RegexOptions.IgnoreCase);

        public override bool UseNamedPrefixInSql => true;
        public override bool UseNamedPrefixInParameter => true;
        public override string NamedPrefix => "@";
        public override bool SupportsMultipleOpenReaders => false;
        public override bool SupportsMultipleQueries => true;
        public override bool SupportsNullEnlistment => false;
        public override bool HasDelayedDistributedTransactionCompletion => true;
    }
}
