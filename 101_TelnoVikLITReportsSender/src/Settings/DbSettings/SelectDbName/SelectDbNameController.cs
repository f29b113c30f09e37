/*
 * Lets the user pick a database name in a modal dialog. Injected factories create the form and a
 * command that fetches the database list. The form runs that command as a long operation whose
 * callback either fills the form's list or closes the form. Once the dialog closes with OK, the
 * name of the selected entry is returned.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using TelnoVik.LIT.KELite.Tools.Commands;
using TelnoVik.LIT.ReportsSender.Configurator;
using TelnoVik.LIT.ReportsSender.Tools;

namespace TelnoVik.LIT.ReportsSender.Settings.DbSettings.SelectDbName
{
    public class SelectDbNameController
    {
        public SelectDbNameController(IKELiteDbInfosProvider provider)
            : this(
                provider,
                () => new SelectDbNameForm(),
                infosProvider => new GetKELiteDbInfosCommand(infosProvider))
        {
        }

        /// <summary>
        /// Both factories are called on every GetSelectedDbName call, so each dialog gets a fresh
        /// form and a fresh command.
        /// </summary>
        public SelectDbNameController(
            IKELiteDbInfosProvider provider,
            Func<ISelectDbNameForm> createSelectDbNameForm,
            Func<IKELiteDbInfosProvider, ICommandWithResult<IList<KELiteDbInfo>>> createCommand)
        {
            this.provider = provider;
            this.createSelectDbNameForm = createSelectDbNameForm;
            this.createCommand = createCommand;
        }

        public string GetSelectedDbName(IWin32Window parentForm)
        {
            var form = createSelectDbNameForm();
            var command = createCommand(provider);
            // The command is started before ShowDialog. On Error or Cancelled the callback closes
            // the form, and an OK status with a null result leaves the list unchanged.
            form.RunLongCommand(command, (enabledInputControls, resultStatus, result) =>
            {
                if (resultStatus == ResultStatus.OK && result != null)
                {
                    form.UpdateListView(result);
                    return;
                }
                if (resultStatus == ResultStatus.Error || resultStatus == ResultStatus.Cancelled)
                {
                    form.Close();
                }
            }, "Ошибка при получении списка баз данных", null, true);
            if (form.ShowDialog(parentForm) != DialogResult.OK)
            {
                return null;
            }
            return form.SelectedDbInfo.DbName;
        }

        private readonly IKELiteDbInfosProvider provider;
        private readonly Func<ISelectDbNameForm> createSelectDbNameForm;
        private readonly Func<IKELiteDbInfosProvider, ICommandWithResult<IList<KELiteDbInfo>>> createCommand;
    }
}
