/*
 * Tracks how one add-document command runs and exposes that to the command list as a state, an
 * image and change notifications. Two flags set by SetStateToExecuting and SetStateToExecuted,
 * together with the recorded exception, determine CommandState. Image and the two summary flags
 * are computed from CommandState, and derived classes build their titles and texts on the same
 * state. Each call to either setter raises OnChanged with this holder.
 */
namespace TelnoVik.LIT.ReportsSender.AddReports.CommandHolder
{
    using System;
    using System.Drawing;
    using ReportsSender.Gui.CommandListBox;
    using ReportsSender.Images.tasks;

    public abstract class AddDocumentCommandHolderBase : IAddDocumentCommandHolder
    {
        /// <summary>
        /// Both flags start false, which is the Unprocessed state. executing becomes true on start
        /// and false again on finish, while executed only ever becomes true.
        /// </summary>
        private bool executing;
        private bool executed;

        public abstract string Title { get; }
        public abstract string StatusText { get; }
        public abstract string GetToolTipText();
        /// <summary>
        /// The event starts with an empty handler, so FireChangedEvent can invoke it without a null
        /// check before anyone subscribes.
        /// </summary>
        public event Action<ICommandHolder> OnChanged = holder => { };

        protected AddDocumentCommandHolderBase(IAddDCCommand command)
        {
            Command = command;
        }

        public Image Image
        {
            get
            {
                switch (CommandState)
                {
                    case AddDocumentCommandState.Unprocessed:
                        return null;
                    case AddDocumentCommandState.Processing:
                        return TaskImageAccessor.Executing;
                    case AddDocumentCommandState.ProcessedOK:
                        return TaskImageAccessor.Successful;
                    case AddDocumentCommandState.ProcessedWarning:
                        return TaskImageAccessor.Warning;
                    case AddDocumentCommandState.ProcessedError:
                        return TaskImageAccessor.Error;
                    default:
                        return null;
                }
            }
        }

        public string Description => Command.Description;

        public IAddDCCommand Command { get; }

        public AddDocumentCommandState CommandState
        {
            get
            {
                // Once executed is true, the outcome is read from the exception. No exception
                // means OK, an AddDocumentWarningException means warning, and any other exception
                // means error.
                if (!executing && !executed)
                {
                    return AddDocumentCommandState.Unprocessed;
                }

                if (executing && !executed)
                {
                    return AddDocumentCommandState.Processing;
                }

                if (Exception == null)
                {
                    return AddDocumentCommandState.ProcessedOK;
                }

                if (Exception is KELite.Core.Tool.AddDocumentWrapping.AddDocumentWarningException)
                {
                    return AddDocumentCommandState.ProcessedWarning;
                }

                return AddDocumentCommandState.ProcessedError;
            }
        }

        public void SetStateToExecuting()
        {
            // A finished holder cannot return to Processing. Calling this again while already
            // executing is allowed and fires the event again.
            if (executed)
            {
                throw new InvalidOperationException("Невозможно перевести в состояние 'Выполняется', так как уже находится в состоянии 'Выполнен'.");
            }

            executing = true;
            FireChangedEvent();
        }

        /// <summary>
        /// This may be called without a prior SetStateToExecuting, moving straight from Unprocessed
        /// to a finished state. A null exception marks success.
        /// </summary>
        public void SetStateToExecuted(Exception occuredException)
        {
            executing = false;
            executed = true;
            Exception = occuredException;
            FireChangedEvent();
        }

        public Exception Exception { get; private set; }

        /// <summary>
        /// Both summary flags are computed from CommandState each time they are read, so they
        /// follow the same flags-and-exception rules.
        /// </summary>
        public bool HasWarningsOrErrors => CommandState == AddDocumentCommandState.ProcessedWarning || CommandState == AddDocumentCommandState.ProcessedError;

        public bool IsOKOrWarning => CommandState == AddDocumentCommandState.ProcessedOK || CommandState == AddDocumentCommandState.ProcessedWarning;

        private void FireChangedEvent()
        {
            OnChanged(this);
        }
    }
}
