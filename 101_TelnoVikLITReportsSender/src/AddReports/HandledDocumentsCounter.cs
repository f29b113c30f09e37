/*
 * Keeps running totals of added reports, added warrants and failures across a batch of
 * add-document commands. Callers report each state change through ChangeCounter. The last state
 * seen for each command is stored so that the command's earlier contribution can be taken back
 * before its new one is added. An ICounterResolver decides which total a command in a given state
 * belongs to. GetSummaryText passes the three totals to the summary generator, and
 * OnSummaryInformationChanged signals subscribers after each counted change.
 */
namespace TelnoVik.LIT.ReportsSender.AddReports
{
    using System;
    using System.Collections.Generic;

    using TelnoVik.LIT.KELite.Tools.Commands;

    public class HandledDocumentsCounter : IHandledDocumentsCounter
    {
        /// <summary>
        /// Holds the last reported state for each command. This lets a command move from one bucket
        /// to another without being counted twice.
        /// </summary>
        private readonly IDictionary<ICommand, CommandHolder.AddDocumentCommandState> commandStates;
        private readonly IHandledDocumentsSummaryGenerator summaryGenerator;
        private readonly ICounterResolver counterResolver;
        private int handledReportsCount;
        private int handledWarrantsCount;
        private int handlingFailsCount;

        public HandledDocumentsCounter(IHandledDocumentsSummaryGenerator summaryGenerator, ICounterResolver counterResolver)
        {
            if (summaryGenerator == null)
            {
                throw new ArgumentNullException("summaryGenerator");
            }

            if (counterResolver == null)
            {
                throw new ArgumentNullException("counterResolver");
            }

            this.summaryGenerator = summaryGenerator;
            this.counterResolver = counterResolver;
            commandStates = new Dictionary<ICommand, CommandHolder.AddDocumentCommandState>();
            handledReportsCount = 0;
            handledWarrantsCount = 0;
            handlingFailsCount = 0;
        }

        /// <summary>
        /// The event starts with an empty handler, so it can be invoked safely when nobody has
        /// subscribed.
        /// </summary>
        public event Action OnSummaryInformationChanged = () => { };

        public string GetSummaryText()
        {
            return summaryGenerator.GenerateSummaryText(handledReportsCount, handledWarrantsCount, handlingFailsCount);
        }

        /// <summary>
        /// Example: a command resolved to Fails and then reported again in a state that resolves to
        /// MainDocuments. Fails drops by 1 and reports rise by 1, so the command is counted in at
        /// most one total. A repeated identical state returns early and raises no event.
        /// </summary>
        public void ChangeCounter(IAddDCCommand command, CommandHolder.AddDocumentCommandState currentCommandState)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            CommandHolder.AddDocumentCommandState previousSate;
            if (commandStates.TryGetValue(command, out previousSate))
            {
                if (previousSate == currentCommandState)
                {
                    return;
                }

                UpdateCounter(command, previousSate, -1);
            }

            UpdateCounter(command, currentCommandState, 1);
            commandStates[command] = currentCommandState;
        }

        /// <summary>
        /// States that resolve to Nothing change no total and raise no event. One state change can
        /// raise the event twice: once for the -1 step and once for the +1 step.
        /// </summary>
        private void UpdateCounter(ICommand command, CommandHolder.AddDocumentCommandState commandState, int diff)
        {
            var counterType = counterResolver.Resolve(command, commandState);
            switch (counterType)
            {
                case CounterType.MainDocuments:
                    handledReportsCount += diff;
                    break;
                case CounterType.Warrants:
                    handledWarrantsCount += diff;
                    break;
                case CounterType.Fails:
                    handlingFailsCount += diff;
                    break;
            }

            if (counterType != CounterType.Nothing)
            {
                OnSummaryInformationChanged();
            }
        }
    }
}
