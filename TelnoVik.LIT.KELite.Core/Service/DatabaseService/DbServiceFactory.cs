using System;
using TelnoVik.LIT.KELite.Tools.DBSettings;
using TelnoVik.LIT.KELite.Tools.DBSettings.Services;
using TelnoVik.LIT.KELite.Tools.DbService;
using TelnoVik.LIT.KELite.Tools.Security;

namespace TelnoVik.LIT.KELite.Core.Service.DatabaseService
{
    /// <summary>The database service of a DB setting: SQL Server for a network server, an SQLite file for a local database file.</summary>
    public class DbServiceFactory
    {
        public ISqlService CreateSqlService(DbSetting setting)
        {
            if (setting == null) throw new ArgumentNullException(nameof(setting));
            switch (setting.ServerType)
            {
            case ServerTypes.MsSqlce:
                return new SqliteSqlService(setting);
            case ServerTypes.MsSql:
                return new MsSqlSqlService(setting, new DBPasswordService(new PasswordStoreService()));
            default:
                throw new ArgumentOutOfRangeException(nameof(setting), setting.ServerType, null);
            }
        }
    }
}
