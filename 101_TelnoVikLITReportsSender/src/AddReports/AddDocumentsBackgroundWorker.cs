/*
 * Runs queued document-addition commands for a form; when a command fails, it only sets that
 * command's OnStopping flag and adds no other error handling.
 */
using System;
using TelnoVik.LIT.KELite.Tools.Commands;

namespace TelnoVik.LIT.ReportsSender.AddReports
{
    internal class AddDocumentsBackgroundWorker : CommandsBackgroundWorker
    {
        public AddDocumentsBackgroundWorker(AddDocumentsFormBase form, CommandWorkerQueue commandWorkerQueue) : base(form, commandWorkerQueue, form)
        {
        }

        protected override void Failed(ICommand command, Exception exception)
        {
            command.OnStopping = true;
        }
    }
}
