namespace TelnoVik.LIT.ReportsSender.AddReports
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using TelnoVik.LIT.KELite.Tools;

    public class HandledFilesCounter : IHandledFilesCounter
    {
        /// <summary>
        /// Commands leave this set once they are counted, so a command is never counted twice.
        /// </summary>
        private readonly HashSet<IAddDCCommand> unhandledCommands;

        public HandledFilesCounter([NotNull] IEnumerable<IAddDCCommand> commands)
        {
            if (commands == null)
            {
                throw new ArgumentNullException("commands");
            }

            // Duplicate commands in the input collapse into one entry, so they add to the total
            // only once.
            this.unhandledCommands = new HashSet<IAddDCCommand>(commands);
            HandledFilesCount = 0;
            this.TotalFilesCount = this.unhandledCommands.Sum(x => x.FilesCount);
        }

        public event Action OnCounterChanged = () => { };

        public string GetCurrentProgressText()
        {
            return GetProgressText(this.HandledFilesCount);
        }

        public string GetProgressText(int filesCount)
        {
            var first = TextHelper.GetSuitableWord(filesCount, "Обработан", "", "о", "о");
            var second = TextHelper.GetSuitableWord(filesCount, "файл");
            return string.Format("{0} {1} {2} из {3}", first, filesCount, second, this.TotalFilesCount);
        }

        public void IncreaseCounter(IAddDCCommand command, CommandHolder.AddDocumentCommandState state)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // Calls for commands that were never in the set, or that were already counted, or that
            // are in a non-final state, are ignored without raising the event.
            if (!this.DoesNeedIncreaseCounter(command, state))
            {
                return;
            }

            this.unhandledCommands.Remove(command);
            this.HandledFilesCount += command.FilesCount;
            this.OnCounterChanged();
        }

        public int TotalFilesCount { get; }

        public int HandledFilesCount { get; private set; }

        private bool DoesNeedIncreaseCounter(IAddDCCommand command, CommandHolder.AddDocumentCommandState state)
        {
            return this.unhandledCommands.Contains(command) && this.IsFinalState(state);
        }

        private bool IsFinalState(CommandHolder.AddDocumentCommandState state)
        {
            return state == CommandHolder.AddDocumentCommandState.ProcessedOK 
                || state == CommandHolder.AddDocumentCommandState.ProcessedWarning
                || state == CommandHolder.AddDocumentCommandState.ProcessedError;
        }
    }
}
