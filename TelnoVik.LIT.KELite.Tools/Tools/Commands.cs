// TelnoVik.LIT.KELite.Tools.Commands: the program's command framework. A command is a described piece of work that
// reports progress text; commands with a result return it; executors run them on a background thread and report
// the result, the error or the cancellation back on the thread that started them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Tools.Worker;

namespace TelnoVik.LIT.KELite.Tools.Commands
{
    public interface ICommand
    {
        string Description { get; }
        /// <summary>Set by the command (or its runner) to stop the queue it runs in.</summary>
        bool OnStopping { get; set; }
        void Execute();
    }

    public interface ICommandWithResult<TResult> : ICommand
    {
        /// <summary>What the command is doing now.</summary>
        event Action<string> TextChanged;
        /// <summary>The text of the link that cancels the command.</summary>
        event Action<string> CancelLinkText;
        TResult Result { get; }
        new TResult Execute();
    }

    /// <summary>What every command has: a description, progress text and the stop flag.</summary>
    public abstract class CommandBase : ICommand
    {
        protected CommandBase()
        {
        }

        protected CommandBase(string description)
        {
            Description = description;
        }

        public string Description { get; protected set; }
        public bool OnStopping { get; set; }
        public event Action<string> TextChanged;
        public event Action<string> CancelLinkText;

        void ICommand.Execute() => Run();

        /// <summary>Runs the command; returns its result (null for a command without one).</summary>
        internal abstract object Run();

        /// <summary>Reports what the command is doing now.</summary>
        protected void ChangeText(string text) => TextChanged?.Invoke(text);

        protected void ChangeCancelLinkText(string text) => CancelLinkText?.Invoke(text);
    }

    public abstract class Command : CommandBase
    {
        protected Command()
        {
        }

        protected Command(string description) : base(description)
        {
        }

        public abstract void Execute();

        internal override object Run()
        {
            Execute();
            return null;
        }
    }

    public abstract class CommandWithResult<TResult> : CommandBase, ICommandWithResult<TResult>
    {
        protected CommandWithResult(string description) : base(description)
        {
        }

        public TResult Result { get; private set; }

        public TResult Execute()
        {
            Result = ExecuteInternal();
            return Result;
        }

        internal override object Run() => Execute();

        protected abstract TResult ExecuteInternal();
    }

    /// <summary>Runs one command with a result at a time on a background thread.</summary>
    public interface ILongCommandExecutor<TResult>
    {
        bool IsBusy { get; }
        event Action<TResult> Completed;
        event Action<Exception> ErrorOccured;
        event Action Cancelled;
        void Run(ICommandWithResult<TResult> command);
        void Cancel();
    }

    public class LongCommandExecutor<TResult> : ILongCommandExecutor<TResult>
    {
        private readonly BackgroundWorker worker = new BackgroundWorker {WorkerSupportsCancellation = true};

        public LongCommandExecutor()
        {
            worker.DoWork += (sender, args) =>
            {
                args.Result = ((ICommandWithResult<TResult>)args.Argument).Execute();
                args.Cancel = worker.CancellationPending;
            };
            worker.RunWorkerCompleted += (sender, args) =>
            {
                if (args.Cancelled)
                    Cancelled?.Invoke();
                else if (args.Error != null)
                    ErrorOccured?.Invoke(args.Error);
                else
                    Completed?.Invoke((TResult)args.Result);
            };
        }

        public bool IsBusy => worker.IsBusy;
        public event Action<TResult> Completed;
        public event Action<Exception> ErrorOccured;
        public event Action Cancelled;

        public void Run(ICommandWithResult<TResult> command)
        {
            if (command == null) throw new ArgumentNullException(nameof(command));
            if (worker.IsBusy) throw new InvalidOperationException("A command is already running");
            worker.RunWorkerAsync(command);
        }

        /// <summary>Asks for cancellation: the running command finishes, its result is dropped and Cancelled follows.</summary>
        public void Cancel() => worker.CancelAsync();
    }

    /// <summary>A queue of commands for a CommandsBackgroundWorker.</summary>
    public class CommandWorkerQueue
    {
        private readonly Queue<ICommand> commands;

        public CommandWorkerQueue(IEnumerable<ICommand> commands)
        {
            this.commands = new Queue<ICommand>(commands);
        }

        public int Count
        {
            get { lock (commands) return commands.Count; }
        }

        public void Enqueue(ICommand command)
        {
            lock (commands) commands.Enqueue(command);
        }

        public bool TryDequeue(out ICommand command)
        {
            lock (commands)
            {
                command = commands.Count > 0 ? commands.Dequeue() : null;
                return command != null;
            }
        }
    }

    /// <summary>
    /// Runs the queued commands one by one on a background thread; tells the processor before and after each (or of its
    /// error) and at the end, on the form's thread. A command that sets OnStopping stops the queue.
    /// </summary>
    public class CommandsBackgroundWorker
    {
        private readonly Control form;
        private readonly CommandWorkerQueue queue;
        private readonly IWorkerProcessor<ICommand> processor;
        private volatile bool cancellationPending;
        private Thread thread;

        public CommandsBackgroundWorker(Control form, CommandWorkerQueue queue, IWorkerProcessor<ICommand> processor)
        {
            this.form = form;
            this.queue = queue ?? throw new ArgumentNullException(nameof(queue));
            this.processor = processor ?? throw new ArgumentNullException(nameof(processor));
        }

        public bool IsBusy => thread != null && thread.IsAlive;
        public bool CancellationPending => cancellationPending;

        public void Run()
        {
            if (IsBusy) throw new InvalidOperationException("The worker is already running");
            cancellationPending = false;
            thread = new Thread(Work) {IsBackground = true, Name = GetType().Name};
            thread.Start();
        }

        public void CancelAsync() => cancellationPending = true;

        protected virtual void Failed(ICommand command, Exception exception)
        {
        }

        private void Work()
        {
            var state = CompletedState.Completed;
            while (queue.TryDequeue(out var command))
            {
                if (cancellationPending)
                {
                    state = CompletedState.Cancelled;
                    break;
                }
                OnUi(() => processor.Before(command));
                try
                {
                    object result = null;
                    if (command is CommandBase c) result = c.Run();
                    else command.Execute();
                    OnUi(() => processor.After(command, result));
                }
                catch (Exception e)
                {
                    Failed(command, e);
                    OnUi(() => processor.Failed(command, e));
                }
                if (command.OnStopping)
                {
                    state = CompletedState.Stopped;
                    break;
                }
            }
            if (cancellationPending && state == CompletedState.Completed) state = CompletedState.Cancelled;
            OnUi(() => processor.Completed(state));
        }

        private void OnUi(Action action)
        {
            if (form != null && form.IsHandleCreated && form.InvokeRequired) form.Invoke(action);
            else action();
        }
    }

    /// <summary>A form that runs a queue of commands and shows their progress.</summary>
    public abstract class AddDocumentsFormBase : Form, IWorkerProcessor<ICommand>
    {
        public abstract void Before(ICommand work);
        public abstract void After(ICommand work, object result);
        public abstract void Failed(ICommand work, Exception exception);
        public abstract void Completed(CompletedState state);
    }
}

namespace TelnoVik.LIT.KELite.Tools.Worker
{
    public enum CompletedState
    {
        Completed,
        Cancelled,
        Stopped
    }

    /// <summary>Told of each piece of work a worker runs, on the UI thread.</summary>
    public interface IWorkerProcessor<TWork>
    {
        void Before(TWork work);
        void After(TWork work, object result);
        void Failed(TWork work, Exception exception);
        void Completed(CompletedState state);
    }
}
