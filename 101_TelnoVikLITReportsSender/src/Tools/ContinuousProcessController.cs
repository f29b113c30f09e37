/*
 * Runs a command in the background and mirrors its progress on a process-control UI. Before the
 * executor starts, the command's text and cancel-link text are forwarded to the control, and the
 * control is put into a running state. The executor's completed, cancelled and error events then
 * set the matching final state and report to a callback. The generic class carries a typed result.
 * The non-generic subclass wraps plain commands and hands the caller only the enabled flag and
 * status.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Commands;
using TelnoVik.LIT.KELite.Tools.Diagnosers;

namespace TelnoVik.LIT.ReportsSender.Tools
{
    public class ContinuousProcessController : ContinuousProcessController<object>
    {
        /// <summary>
        /// Adapts an ICommand into a result-returning command. It executes the command, copies its
        /// OnStopping afterwards, and yields null as the result.
        /// </summary>
        private class CommandWrapper : CommandWithResult<object>
        {
            private readonly ICommand command;

            public CommandWrapper(ICommand command)
                : base(command.Description)
            {
                this.command = command;
            }

            protected override object ExecuteInternal()
            {
                command.Execute();
                OnStopping = command.OnStopping;
                return null;
            }
        }

        /// <summary>
        /// The adapter lambda drops the result and the exception, passing only the enabled flag and
        /// the status to the caller's callback.
        /// </summary>
        public ContinuousProcessController(
            [NotNull] IContinuousProcessControl processControl,
            [NotNull] Action<bool, ResultStatus> onResultReceived)
            : base(
                processControl,
                (enabled, resultStatus, result, exception) => onResultReceived(enabled, resultStatus))
        {
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Проверить аргументы или открытые методы", Justification = "Reviewed.")]
        public void Run(ICommand command, bool showCancelLink)
        {
            base.Run(new CommandWrapper(command), showCancelLink);
        }
    }

    public class ContinuousProcessController<TResult>
    {
        private readonly IContinuousProcessControl processControl;
        private readonly Action<bool, ResultStatus, TResult, Exception> onResultReceived;
        private readonly ILongCommandExecutor<TResult> longCommandExecutor;

        public ContinuousProcessController(
            IContinuousProcessControl processControl,
            [NotNull] Action<bool, ResultStatus, TResult, Exception> onResultReceived)
        {
            this.processControl = processControl;
            this.onResultReceived = onResultReceived;
            longCommandExecutor = new LongCommandExecutor<TResult>();
            // Handlers are attached once here, and the same executor serves every Run call on this
            // controller.
            longCommandExecutor.ErrorOccured += CommandExecutor_OnErrorOccured;
            longCommandExecutor.Completed += CommandExecutor_WorkerCompleted;
            longCommandExecutor.Cancelled += CommandExecutor_Cancelled;
            SuccessfulMessage = @"Выполнено";
            ErrorMessage = @"Ошибка";
        }

        public void Run([NotNull] ICommandWithResult<TResult> command, bool showCancelLink)
        {
            command.TextChanged += (message) => processControl.SetText(message);
            command.CancelLinkText += (message) => processControl.SetCancelLinkText(message);
            // Reports enabled=false with an empty status before the command starts, so the caller
            // can clear any earlier outcome while the command runs.
            onResultReceived(false, ResultStatus.Empty, default(TResult), null);
            var filterLabel = command.Description;
            if (showCancelLink)
            {
                // The cancel link gets an action only when requested. Passing null leaves the
                // running state without a cancel action.
                processControl.SetRunningState(filterLabel, () => Cancel());
            }
            else
            {
                processControl.SetRunningState(filterLabel, null);
            }
            longCommandExecutor.Run(command);
        }

        public bool IsBusy => longCommandExecutor.IsBusy;

        public bool Cancel()
        {
            // Returns false when nothing is running, so a cancel request after completion does
            // nothing.
            if (longCommandExecutor.IsBusy)
            {
                longCommandExecutor.Cancel();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Write-only texts that the control shows on success and on error. They default to the
        /// Russian words for "done" and "error".
        /// </summary>
        public string SuccessfulMessage { private get; set; }
        public string ErrorMessage { private get; set; }

        private void CommandExecutor_OnErrorOccured(Exception exception)
        {
            processControl.SetErrorState(ErrorMessage, exception);
            onResultReceived(true, ResultStatus.Error, default(TResult), exception);
        }

        private void CommandExecutor_Cancelled()
        {
            processControl.SetCanceledState();
            onResultReceived(true, ResultStatus.Cancelled, default(TResult), null);
        }

        private void CommandExecutor_WorkerCompleted(TResult result)
        {
            processControl.SetCompletedState(SuccessfulMessage);
            onResultReceived(true, ResultStatus.OK, result, null);
        }
    }
}
