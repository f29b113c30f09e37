// TelnoVik.LIT.KELite.Core: getting the program's database ready before the core works on it: created when missing,
// brought up to the program's version.
using System.Windows.Forms;
using log4net;
using TelnoVik.LIT.KELite.Core.Service.DatabaseService;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.KELite.Tools.DBSettings;
using TelnoVik.LIT.KELite.Updater;

namespace TelnoVik.LIT.KELite.Core
{
    public static class UpdatesRunner
    {
        /// <summary>
        /// Prepares the database of the setting (the program's own when none is given). A missing database on a network
        /// server is created only when the user agrees (asked over the owner window), unless passive, which asks nothing;
        /// a local database file is always created. Throws when the database can't be brought up to the program's version.
        /// </summary>
        public static void Run(IWin32Window owner, bool passive, DbSetting dbSetting)
        {
            var setting = dbSetting ?? KELiteCoreSettingsProvider.Instance.Settings.MsSqlDbSetting;
            log.Info($"Database update: {setting}");
            var sqlService = new DbServiceFactory().CreateSqlService(setting);
            new DbUpdatesLogic(sqlService).InitDbAndCheckVersion(() => passive || setting.ServerType != ServerTypes.MsSql || AskToCreate(owner, setting));
        }

        private static bool AskToCreate(IWin32Window owner, DbSetting setting) =>
            MessageBox.Show(owner, $"База данных {setting.Database} на сервере {setting.DataSource} не найдена. Создать её?",
                            "Подготовка базы данных", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;

        private static readonly ILog log = LogManager.GetLogger("Core");
    }
}
