using System;
using NHibernate;
using TelnoVik.LIT.KELite.Core.Service.DatabaseService;
using TelnoVik.LIT.KELite.Tools.DBSettings;

namespace TelnoVik.LIT.KELite.Core.Service.NH
{
    /// <summary>The session factory of the program's database.</summary>
    public interface ISessionFactoryProvider
    {
        ISessionFactory GetSessionFactory();
    }

    /// <summary>The session factory of the database that a DB setting names (built once a database).</summary>
    public class DbSettingSessionFactoryProvider : ISessionFactoryProvider
    {
        private readonly Func<DbSetting> getSetting;

        public DbSettingSessionFactoryProvider(Func<DbSetting> getSetting)
        {
            this.getSetting = getSetting ?? throw new ArgumentNullException(nameof(getSetting));
        }

        public ISessionFactory GetSessionFactory() => new DbServiceFactory().CreateSqlService(getSetting()).GetSessionFactory();
    }
}
