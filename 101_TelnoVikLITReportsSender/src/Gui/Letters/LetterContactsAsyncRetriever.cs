/*
 * Runs a controlling-units search on a background worker and reports the outcome through
 * ContactsReceived. Run hands the filter to the worker, OnDoWork queries the client on the worker
 * thread, and WorkerCompleted raises the event. It passes the result list, or null when the search
 * failed or was cancelled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using JetBrains.Annotations;
using Kontur.KELite.Api.Client.V1.ControllingUnits;
using Kontur.KELite.Api.Client.V1.ControllingUnits.POCOs;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.ReportsSender.Gui.Letters
{
    public class LetterContactsAsyncRetriever : ILetterContactsAsyncRetriever
    {
        public LetterContactsAsyncRetriever(
            [NotNull] IBackgroundWorkerWrapper backgroundWorker,
            [NotNull] IControllingUnitsClient controllingUnitsClient,
            [CanBeNull] IErrorHandler errorHandler,
            int maxSearchResult
            )
        {
            this.backgroundWorker = backgroundWorker ?? throw new ArgumentNullException("backgroundWorker");
            this.controllingUnitsClient = controllingUnitsClient ?? throw new ArgumentNullException("controllingUnitsClient");
            // CancelAsync is honoured only when cancellation support is switched on.
            this.backgroundWorker.WorkerSupportsCancellation = true;
            this.backgroundWorker.DoWork += OnDoWork;
            this.backgroundWorker.RunWorkerCompleted += WorkerCompleted;
            this.errorHandler = errorHandler;
            this.maxSearchResult = maxSearchResult;
        }

        /// <summary>
        /// Starts with an empty handler so raising it needs no null check.
        /// </summary>
        public event Action<List<ControllingUnitDTO>> ContactsReceived = (obj) => { };

        public void Run(String filter)
        {
            backgroundWorker.RunWorkerAsync(filter);
        }

        public void Cancel()
        {
            if (backgroundWorker.IsBusy)
                backgroundWorker.CancelAsync();
        }

        private void OnDoWork(object sender, DoWorkEventArgs eventArgs)
        {
            var filter = (string)eventArgs.Argument;
            eventArgs.Result = controllingUnitsClient.Find(filter, false);
            // Cancellation is checked only after Find returns, so the request in flight is not
            // interrupted. Its result is simply discarded as cancelled.
            if (backgroundWorker.CancellationPending)
                eventArgs.Cancel = true;
        }

        private void WorkerCompleted(object sender, RunWorkerCompletedEventArgs args)
        {
            Exception error = args.Error;
            // Without an error handler the exception is rethrown here and ContactsReceived is not
            // raised.
            if (error != null)
            {
                if (errorHandler != null)
                    errorHandler.Handle(error);
                else
                    throw error;
            }
            var resultFilters =  !args.Cancelled && error == null ? (List<ControllingUnitDTO>) args.Result : null;
            ContactsReceived(resultFilters);
        }

        private readonly IBackgroundWorkerWrapper backgroundWorker;
        private readonly IControllingUnitsClient controllingUnitsClient;
        private readonly IErrorHandler errorHandler;
        private readonly int maxSearchResult;
    }
}
