/*
 * The form is the callback target of AddDocumentsBackgroundWorker, which starts running the queued
 * commands once the form is shown. For each command the worker calls Before and then After or
 * Failed, and it calls Completed once at the end. Each callback finds the command's holder, sets
 * its state, and passes the state to HandledDocumentsCounter, whose change event rewrites the
 * summary line. Finished collects each command's docflow into DCs at most once per Id. Link clicks
 * run only while the worker is idle and can finish a holder again after a successful retry.
 * Completed enables Close and submits the batch's addition metrics.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Metrics.Organizations;
using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.KELite.Tools.Commands;
using TelnoVik.LIT.KELite.Tools.Worker;
using TelnoVik.LIT.ReportsSender.AddReports.CommandHolder;
using TelnoVik.LIT.ReportsSender.AddReports.CommandHolder.CommandLinkDataGenerators;
using TelnoVik.LIT.ReportsSender.AddReports.ExceptionHandlers;
using TelnoVik.LIT.ReportsSender.Gui.CommandListBox;
using TelnoVik.LIT.ReportsSender.Metrics.DCs.Addition;

namespace TelnoVik.LIT.ReportsSender.AddReports
{
    /// <summary>
    /// Adds the docflows of the commands one after another, showing each one's state and what came of it, and a summary;
    /// a warning that can be mended shows a link that mends it (adds the missing organization) and adds the docflow
    /// again. A double click shows the details of a failure. The docflows added are the form's result.
    /// </summary>
    public class AddDocumentsForm2 : AddDocumentsFormBase
    {
        public AddDocumentsForm2([NotNull] List<IAddDCCommand> commands,
                                 [NotNull] string title,
                                 [NotNull] IAddDCCommandLinkActionHandler commandLinkActionHandler,
                                 [NotNull] IAddDocumentExceptionHandlerSelector addDocumentExceptionHandlerSelector,
                                 [NotNull] IDCsAdditionMetricsSender dcsAdditionMetricsSender,
                                 [NotNull] IOrganizationMetricsSender organizationMetricsSender,
                                 [NotNull] ICommandLinkOrganizationExtractor commandLinkOrganizationExtractor,
                                 [NotNull] ICommandLinkDataGenerator commandLinkDataGenerator,
                                 [NotNull] string invocationInterfaceTab,
                                 [NotNull] IAccount[] allAccounts,
                                 [NotNull] IBrowser browser,
                                 Guid batchId)
        {
            // Every reference argument is checked, and a null one throws ArgumentNullException.
            if (commands == null) throw new ArgumentNullException(nameof(commands));
            this.commandLinkActionHandler = commandLinkActionHandler ?? throw new ArgumentNullException(nameof(commandLinkActionHandler));
            this.addDocumentExceptionHandlerSelector = addDocumentExceptionHandlerSelector ?? throw new ArgumentNullException(nameof(addDocumentExceptionHandlerSelector));
            this.dcsAdditionMetricsSender = dcsAdditionMetricsSender ?? throw new ArgumentNullException(nameof(dcsAdditionMetricsSender));
            this.organizationMetricsSender = organizationMetricsSender ?? throw new ArgumentNullException(nameof(organizationMetricsSender));
            this.commandLinkOrganizationExtractor = commandLinkOrganizationExtractor ?? throw new ArgumentNullException(nameof(commandLinkOrganizationExtractor));
            this.invocationInterfaceTab = invocationInterfaceTab ?? throw new ArgumentNullException(nameof(invocationInterfaceTab));
            this.allAccounts = allAccounts ?? throw new ArgumentNullException(nameof(allAccounts));
            if (browser == null) throw new ArgumentNullException(nameof(browser));
            this.batchId = batchId;
            counter = new HandledDocumentsCounter(new HandledDocumentsSummaryGenerator(), new CounterResolver());
            // Commands are keyed by instance, so the worker must report the same objects. A
            // command listed twice makes ToDictionary throw.
            holders = commands.ToDictionary(command => (ICommand)command, command => new AddDocumentCommandHolder2(command, commandLinkDataGenerator));

            Text = title;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(640, 400);
            MinimizeBox = false;
            ShowInTaskbar = false;
            commandListBox = new CommandListBox {Dock = DockStyle.Fill, IntegralHeight = false};
            foreach (var holder in holders.Values)
                commandListBox.Add(holder);
            commandListBox.CommandLinkClicked += CommandLinkClicked;
            commandListBox.DoubleClick += (sender, args) => ShowDetails(commandListBox.SelectedItem as AddDocumentCommandHolder2);
            summaryLabel = new Label {Dock = DockStyle.Bottom, Height = 24, Padding = new Padding(6, 4, 6, 0)};
            closeButton = new Button {Text = "Закрыть", Dock = DockStyle.Bottom, Enabled = false, DialogResult = DialogResult.OK};
            Controls.Add(commandListBox);
            Controls.Add(summaryLabel);
            Controls.Add(closeButton);
            // Subscribed before the worker starts, so the first state change already updates the
            // summary.
            counter.OnSummaryInformationChanged += () => summaryLabel.Text = counter.GetSummaryText();
            worker = new AddDocumentsBackgroundWorker(this, new CommandWorkerQueue(commands));
            // Starting on Shown lets the list appear before the first command runs.
            Shown += (sender, args) => worker.Run();
            FormClosing += (sender, args) =>
                {
                    // Only asks a busy worker to cancel and does not wait for it. The close goes
                    // ahead, and Completed reports the stop with the interrupted suffix.
                    if (worker.IsBusy)
                        worker.CancelAsync();
                };
        }

        /// <summary>The docflows added (those added with warnings too).</summary>
        public List<IDC> DCs { get; } = new List<IDC>();

        public override void Before(ICommand work)
        {
            // A command not in the dictionary throws KeyNotFoundException here.
            var holder = holders[work];
            holder.SetStateToExecuting();
            // With CounterResolver, a running command counts as Nothing. Only the processed states
            // add to a counter.
            counter.ChangeCounter(holder.Command, holder.CommandState);
        }

        public override void After(ICommand work, object result)
        {
            Finished(holders[work], null);
        }

        public override void Failed(ICommand work, Exception exception)
        {
            Finished(holders[work], exception);
        }

        public override void Completed(CompletedState state)
        {
            // Any state other than Completed appends "(adding interrupted)" to the summary.
            summaryLabel.Text = counter.GetSummaryText() + (state == CompletedState.Completed ? string.Empty : " (добавление прервано)");
            closeButton.Enabled = true;
            // Submits every holder, including any left unrun by a cancel.
            dcsAdditionMetricsSender.TrySubmit(batchId, holders.Values.Cast<IAddDocumentCommandHolder>().ToArray(), invocationInterfaceTab);
        }

        private void Finished(AddDocumentCommandHolder2 holder, Exception exception)
        {
            holder.SetStateToExecuted(exception);
            var dc = holder.Command.DC;
            // Finished can run more than once for the same holder after a retry, so a docflow with
            // an Id already present is not added again.
            if (dc != null && !DCs.Any(added => added.Id == dc.Id))
                DCs.Add(dc);
            counter.ChangeCounter(holder.Command, holder.CommandState);
            // States are drawn by the list box, so it is invalidated to show the new one.
            commandListBox.Invalidate();
        }

        /// <summary>Mends what the link offers; when it is mended, adds the docflow again through its handler.</summary>
        private void CommandLinkClicked(ICommandHolderWithAction sender, CommandLinkEventArgs args)
        {
            // Only AddDocumentCommandHolder2 links are handled, and only while no command is
            // running. This keeps a retry from overlapping the worker.
            if (!(sender is AddDocumentCommandHolder2 holder) || worker.IsBusy)
                return;
            // The same id ties the link action to the organization event sent below.
            var eventId = Guid.NewGuid();
            // When the handler reports nothing mended, the holder keeps its state and no retry is
            // made.
            if (!commandLinkActionHandler.Handle(args.LinkData, holder.Command, allAccounts, eventId))
                return;
            if (args.LinkData.Tag == AddDocumentLinkDataAction.OrganizationMissing)
                organizationMetricsSender.SubmitOrganizationAddedEvent(commandLinkOrganizationExtractor.GetOrganization(args.LinkData, allAccounts), eventId);
            // Is null when the holder's exception is not an AddDocumentException.
            var exception = holder.Exception as AddDocumentException;
            var handler = addDocumentExceptionHandlerSelector.SelectFor(holder.Command);
            try
            {
                // True marks the holder finished without error. False leaves it as it was. An
                // exception marks it failed with the new error.
                if (handler.RetryHandleDocumentException(holder.Command.DC, exception))
                    Finished(holder, null);
            }
            catch (Exception error)
            {
                Finished(holder, error);
            }
        }

        private void ShowDetails([CanBeNull] AddDocumentCommandHolder2 holder)
        {
            // Only holders with an exception have details. Double-clicking any other row, or empty
            // space, does nothing.
            if (holder?.Exception != null)
                ErrorInfoForm.ShowException(holder.StatusText, holder.Exception, this);
        }

        private readonly IAddDCCommandLinkActionHandler commandLinkActionHandler;
        private readonly IAddDocumentExceptionHandlerSelector addDocumentExceptionHandlerSelector;
        private readonly IDCsAdditionMetricsSender dcsAdditionMetricsSender;
        private readonly IOrganizationMetricsSender organizationMetricsSender;
        private readonly ICommandLinkOrganizationExtractor commandLinkOrganizationExtractor;
        private readonly string invocationInterfaceTab;
        private readonly IAccount[] allAccounts;
        private readonly Guid batchId;
        private readonly HandledDocumentsCounter counter;
        private readonly Dictionary<ICommand, AddDocumentCommandHolder2> holders;
        private readonly CommandListBox commandListBox;
        private readonly Label summaryLabel;
        private readonly Button closeButton;
        private readonly AddDocumentsBackgroundWorker worker;
    }
}
