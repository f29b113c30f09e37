/*
 * Base for applications that open at most one form per application name at a time, using a
 * MutexWrapper built from that name.
 */
using System;
using System.Windows.Forms;

using TelnoVik.LIT.KELite.Tools.AcceptCommandForm;

namespace TelnoVik.LIT.ReportsSender.Applications
{
    public abstract class SingleApplication : Application
    {
        protected SingleApplication(string appName)
        {
            this.appName = appName;
            appMutex = new MutexWrapper(appName);
        }

        public override bool ShowForm(string[] args, Form parent)
        {
            if (!appMutex.MutexExists())
            {
                var form = GetFormInternal(args);
                // Releasing the mutex on close lets a later ShowForm open the form again.
                form.Closed += form_Closed;
                form.ShowDialog(parent);
            }

            // Runs after the modal form closes as well as when another holder had the mutex, so
            // the arguments are passed on in both cases.
            new CommandsSender().SendCommandsToMainFormInOtherRSProcesses(appName, args);

            return true;
        }

        protected abstract Form GetFormInternal(string[] args);

        private void form_Closed(object sender, EventArgs e)
        {
            appMutex.CloseMutex();
        }

        private readonly MutexWrapper appMutex;
        private readonly string appName;
    }
}
