/*
 * Checks a database connection's settings. Execute builds a SQL service from the given DbSetting
 * and stores a freshly computed file storage location in the shared core settings, saving them. It
 * then calls either CreateDbEmptyIfNotExists or, when doCreateTables is set,
 * DbUpdatesLogic.InitDbAndCheckVersion. Both paths get DoDbCreate as a callback returning bool:
 * for MS servers it asks the user on the UI context, and a refusal marks the command as stopping.
 */
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Service.DatabaseService;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.ApplicationLocations;
using TelnoVik.LIT.KELite.Tools.Commands;
using TelnoVik.LIT.KELite.Tools.DBSettings;
using TelnoVik.LIT.KELite.Tools.DbService;
using TelnoVik.LIT.KELite.Updater;

namespace TelnoVik.LIT.ReportsSender.Settings.DbSettings
{
    internal class CheckDbSettingsCommand : Command
    {
        public CheckDbSettingsCommand(DbSetting dbSettings, bool doCreateTables,
                                      Form parentForm,
                                      ISynchronizationContext uiContext)
            : base("Проверка параметров подключения к БД")
        {
            this.dbSettings = dbSettings;
            this.doCreateTables = doCreateTables;
            this.parentForm = parentForm;
            this.uiContext = uiContext;
        }

        public override void Execute()
        {
            IDbService sqlService = new DbServiceFactory().CreateSqlService(dbSettings);
            // Runs before either database call, so any HasDatabase check the provider makes during
            // Get sees the database as it was before this command touched it.
            RegenerateFileStorageLocation(sqlService);
            if(!doCreateTables)
                sqlService.CreateDbEmptyIfNotExists(DoDbCreate);
            else
                new DbUpdatesLogic(sqlService).InitDbAndCheckVersion(DoDbCreate);
        }

        private void RegenerateFileStorageLocation(IDbService sqlService)
        {
            KELiteCoreSettingsProvider settings = KELiteCoreSettingsProvider.Instance;
            var coreSettings = settings.Settings;
            // A lambda rather than a bool is passed, so the database is queried only if the
            // provider actually invokes it.
            string location = new FileStorageLocationProvider().Get(dbSettings, () => !sqlService.HasDatabase());
            coreSettings.FileStorageSettings.Location = location;
            settings.Save();
        }

        private bool DoDbCreate()
        {
            // Other server types return true without any prompt.
            if (dbSettings.ServerType != ServerTypes.Ms)
                return true;
            DialogResult dialogResult = DialogResult.None;
            // dialogResult is captured by the delegate and read right after Send, which relies on
            // Send running the delegate before it returns.
            uiContext.Send(delegate
                {
                    dialogResult = MessageBox.Show(parentForm,
                                                   "Создать новую базу данных на указанном SQL-сервере?",
                                                   "Создание новой базы данных", MessageBoxButtons.YesNo,
                                                   MessageBoxIcon.Exclamation);
                });
            var doCreate = dialogResult == DialogResult.Yes;
            // A refusal also sets OnStopping on the base Command, besides returning false to the
            // caller.
            if (!doCreate)
                OnStopping = true;
            return doCreate;
        }

        private readonly DbSetting dbSettings;
        private readonly bool doCreateTables;
        private readonly Form parentForm;
        private readonly ISynchronizationContext uiContext;
    }
}
