using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate.Mapping.ByCode;
using NHibernate.Mapping.ByCode.Conformist;
using NHibernate.Tool.hbm2ddl;
using TelnoVik.LIT.KELite.Core.Service.DatabaseService;
using TelnoVik.LIT.KELite.Tools.DbService;

namespace TelnoVik.LIT.KELite.Updater
{
    /// <summary>
    /// Creates the program's database and brings its schema up to the program's version: the tables and columns of
    /// every mapped class are created where missing, and ComponentVersions keeps the version the schema is at.
    /// A database of a newer program is left alone.
    /// </summary>
    public class DbUpdatesLogic
    {
        /// <summary>The component whose version ComponentVersions keeps.</summary>
        public const string ComponentName = "KELite";

        private readonly ISqlService sqlService;

        public DbUpdatesLogic(IDbService dbService)
        {
            if (dbService == null) throw new ArgumentNullException(nameof(dbService));
            sqlService = dbService as ISqlService ??
                         throw new ArgumentException("Обновлять можно только базу данных программы", nameof(dbService));
        }

        /// <summary>The version of the program, which its schema is written for.</summary>
        public static Version ProgramVersion => typeof(DbUpdatesLogic).Assembly.GetName().Version;

        /// <summary>
        /// Creates the database when it is missing and confirmCreate agrees, then upgrades its schema; does nothing
        /// more when creation was declined. Throws when the database is of a newer program.
        /// </summary>
        public void InitDbAndCheckVersion(Func<bool> confirmCreate)
        {
            sqlService.CreateDbEmptyIfNotExists(confirmCreate);
            if (!sqlService.HasDatabase())
                return;
            var dbVersion = FindDbVersion();
            if (dbVersion != null && dbVersion > ProgramVersion)
                throw new DbVersionException($"База данных создана более новой версией программы ({dbVersion}), чем эта ({ProgramVersion})");
            var schemaUpdate = new SchemaUpdate(sqlService.CreateConfiguration());
            schemaUpdate.Execute(false, true);
            if (schemaUpdate.Exceptions.Any())
                throw new DbVersionException("Не удалось обновить базу данных: " + schemaUpdate.Exceptions.First().Message, schemaUpdate.Exceptions.First());
            SaveVersion(dbVersion == null);
        }

        /// <summary>The version the database's schema is at; null for a database without one.</summary>
        public Version FindDbVersion()
        {
            if (!sqlService.TableExists("ComponentVersions"))
                return null;
            var rows = sqlService.Query("select ComponentVersion from ComponentVersions where ComponentName = @name", NameParameter());
            return rows.Count == 0 ? null : Version.Parse(Convert.ToString(rows[0][0]));
        }

        private void SaveVersion(bool isNew)
        {
            var parameters = NameParameter();
            parameters.Add("@version", ProgramVersion.ToString());
            if (isNew)
                sqlService.Execute("insert into ComponentVersions (ComponentName, ComponentVersion) values (@name, @version)", parameters);
            else
                sqlService.Execute("update ComponentVersions set ComponentVersion = @version where ComponentName = @name", parameters);
        }

        private static Dictionary<string, object> NameParameter() => new Dictionary<string, object> {{"@name", ComponentName}};
    }

    public class DbVersionException : Exception
    {
        public DbVersionException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }

    /// <summary>A row of ComponentVersions: the version of the schema of one component.</summary>
    public class ComponentVersionRecord
    {
        public virtual string ComponentName { get; set; }
        public virtual string Version { get; set; }
    }

    public class ComponentVersionRecordMapping : ClassMapping<ComponentVersionRecord>
    {
        public ComponentVersionRecordMapping()
        {
            Table("ComponentVersions");
            Id(x => x.ComponentName, m =>
                {
                    m.Generator(Generators.Assigned);
                    m.Length(64);
                });
            Property(x => x.Version, m => m.Column("ComponentVersion"));
        }
    }
}
