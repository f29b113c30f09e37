/*
 * Carries out the user actions offered on a document view: saving, opening, printing, retrying a
 * failed receipt, requesting printed forms, fetching check results and following links embedded in
 * the view. Each public method takes an IDocumentGuiRepresentation and first checks its capability
 * flags or runtime type, returning silently when the action does not apply. HandleViewButton and
 * HandleViewLink are the dispatchers that route button actions and parsed link prefixes to the
 * individual handlers. Failures are mostly reported through ErrorInfoForm with parentControl as
 * owner, and network-side work is delegated to ReportSenderCore.
 */
using System;
using System.IO;
using System.Windows.Forms;
using JetBrains.Annotations;
using log4net;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Metrics.DCs.Receiving;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.KELite.Tools.GUIControls.UserHelpingControls;
using TelnoVik.LIT.KELite.Tools.ProcessWrapper;
using TelnoVik.LIT.ReportsSender.Applications.Configurator;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations;
using TelnoVik.LIT.ReportsSender.Print;
using TelnoVik.LIT.ReportsSender.Tools;
using TelnoVik.LIT.ReportsSender.Views.AlternativeViewInfo;

namespace TelnoVik.LIT.ReportsSender.Views
{
    internal class DocumentRepresentationActionsProvider : IDocumentRepresentationActionsProvider
    {
        /// <summary>
        /// Only badDCsMetricsSender and browser are null-checked here; the other dependencies are
        /// stored as given, and parentControl may be null, in which case it is still passed as the
        /// owner to error dialogs.
        /// </summary>
        public DocumentRepresentationActionsProvider(ReportSenderCore reportSenderCore, IDocumentsPrinter documentsPrinter, IDocumentSelectable documentSelectable,
                                                     [CanBeNull] ContainerControl parentControl, IConfiguratorRunner configuratorRunner,
                                                     [NotNull] IBadDCsMetricsSender badDCsMetricsSender, [NotNull] IBrowser browser)
        {
            this.reportSenderCore = reportSenderCore;
            this.documentsPrinter = documentsPrinter;
            this.documentSelectable = documentSelectable;
            this.parentControl = parentControl;
            this.configuratorRunner = configuratorRunner;
            this.badDCsMetricsSender = badDCsMetricsSender ?? throw new ArgumentNullException(nameof(badDCsMetricsSender));
            this.browser = browser ?? throw new ArgumentNullException(nameof(browser));
        }

        public void SaveDocument(IDocumentGuiRepresentation representation)
        {
            if(!representation.CanSave)
                return;
            var data = representation.GetDocumentViewInfo();
            // The extension is resolved in three steps: from the content type, then from the
            // default filename, then the "txt" fallback. For example, an unknown content type with
            // a default name that has an extension takes that name's extension.
            var extension = ContentTypeConverter.FindExtension(data.ContentType);
            var saveFileDialogInfo = representation.FilenameInfo;
            // A representation with no filename or dialog info cannot be saved, so the method
            // returns without showing anything.
            if(saveFileDialogInfo == null)
                return;
            // GetSaveFilename("") is asked for the name without forcing an extension, so any
            // extension it reports comes from the representation itself.
            if(string.IsNullOrEmpty(extension) && FilenameInfo.HasExtension(saveFileDialogInfo.GetSaveFilename("")))
                extension = Path.GetExtension(saveFileDialogInfo.GetSaveFilename(""));
            if(string.IsNullOrEmpty(extension))
                extension = "txt";
            var filterExtension = representation.SaveFileDialogInfo;
            if(filterExtension == null)
                return;
            var filter = SaveDialogFilterGenerator.GetFilterByExtension(extension, filterExtension.FilesFilterName);
            SaveFileDialog dialog = new SaveFileDialog
                {
                    Filter = filter,
                    Title = filterExtension.DialogTitle,
                    FileName = saveFileDialogInfo.GetSaveFilename(extension) ?? string.Empty
                };
            // Only the write is inside the try, so exceptions from building the view info, filter
            // or dialog propagate to the caller instead of being shown.
            if(dialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    data.Save(dialog.FileName);
                }
                catch(Exception err)
                {
                    ErrorInfoForm.ShowException("Ошибка при сохранении файла", err, parentControl);
                }
            }
        }

        public void OpenDocument(IDocumentGuiRepresentation representation)
        {
            // The whole body is guarded, so any failure, including from GetDocumentViewInfo, ends
            // in an error dialog rather than propagating.
            try
            {
                if(!representation.CanOpen)
                    return;
                var data = representation.GetDocumentViewInfo();
                var saveFileDialogInfo = representation.FilenameInfo;
                if(saveFileDialogInfo == null)
                    return;
                // Unlike SaveDocument, there is no "txt" fallback; an empty filename aborts
                // opening.
                var filename = saveFileDialogInfo.GetSaveFilename(ContentTypeExtensions.FindExtension(data.ContentType));
                if(string.IsNullOrEmpty(filename))
                    return;
                // The filename and the data's Save method are handed over as a callback, so the
                // content is written by CommandShellWrapper.OpenTemporaryFile rather than here.
                CommandShellWrapper.OpenTemporaryFile(filename, data.Save);
            }
            catch(Exception err)
            {
                ErrorInfoForm.ShowException("Ошибка при открытии файла", err, parentControl);
            }
        }

        public void PrintDocument(IDocumentGuiRepresentation representation)
        {
            try
            {
                if(!representation.CanPrint)
                    return;
                documentsPrinter.Print(parentControl, representation);
            }
            catch(Exception err)
            {
                ErrorInfoForm.ShowException("Ошибка при печати", err, parentControl);
            }
        }

        public void ReloadUnreceivedDocument(IDocumentGuiRepresentation representation)
        {
            // The metric is submitted before the type check, so every click is recorded even when
            // the representation is not an unreceived document; the same requestId is then passed
            // to the retry so both share one id.
            var requestId = Guid.NewGuid();
            badDCsMetricsSender.SubmitClickRetryButtonInDocumentViewEvent(requestId);
            var doc = representation as UnreceivedDocumentGuiRepresentation;
            if(doc == null)
                return;
            var unreceivedDocument = doc.UnreceivedDocument;
            // The retry is sent as a one-element batch built from the unreceived document's
            // transaction info.
            reportSenderCore.RetryRequestPackage(requestId, new IBadTransactionInfo[] {unreceivedDocument.BadTransactionInfo});
        }

        public void HandleViewLink(IDocumentGuiRepresentation representation, AlternativeViewInfo.ViewLinkData linkData)
        {
            if(linkData == null)
                return;
            ViewLinkDataParser linkDataParser;
            try
            {
                // Parsing failures are logged, shown in a message box and end the handling; a link
                // with an unrecognised prefix falls through the switch below and does nothing.
                linkDataParser = new ViewLinkDataParser(linkData);
            }
            catch(Exception e)
            {
                string msg = string.Format("Ошибка распознавания ссылки. Text:{0}, Tag:{1}", linkData.Text ?? "<NULL>", linkData.Tag ?? "<NULL>");
                log.Error(msg, e);
                MessageBox.Show(parentControl, "Ошибка распознавания ссылки", msg, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            switch(linkDataParser.LinkPrefix)
            {
            case "__document__":
                // The link data must be a GUID string; a malformed value throws from the Guid
                // constructor, which is outside the try above.
                SelectDocument(new Guid(linkDataParser.LinkData));
                break;
            case "__url__":
                browser.TryOpen(linkDataParser.LinkData);
                break;
            case "__help__":
                parentControl.ShowHelpTopic(linkDataParser.LinkData, browser);
                break;
            case "__unreceived_error__":
                // The as-cast yields null for other representation types, which the called method
                // treats as nothing to show.
                ShowUnreceivedDocumentErrorForm(representation as UnreceivedDocumentGuiRepresentation);
                break;
            }
        }

        public void HandleViewButton(IDocumentGuiRepresentation representation, AlternativeViewInfo.AlternativeViewActions action)
        {
            // Actions not listed in this switch are ignored.
            switch(action)
            {
            case AlternativeViewInfo.AlternativeViewActions.OpenDocument:
                OpenDocument(representation);
                break;
            case AlternativeViewInfo.AlternativeViewActions.SaveDocument:
                SaveDocument(representation);
                break;
            case AlternativeViewInfo.AlternativeViewActions.PrintDocument:
                PrintDocument(representation);
                break;
            case AlternativeViewInfo.AlternativeViewActions.ReloadUnreceivedDocument:
                ReloadUnreceivedDocument(representation);
                break;
            case AlternativeViewInfo.AlternativeViewActions.ReceivePrintedForms:
                ReceivePrintedForms();
                break;
            case AlternativeViewInfo.AlternativeViewActions.RequestPrintedForm:
                RetryPrintedFormRequest(representation);
                break;
            case AlternativeViewInfo.AlternativeViewActions.RetrieveCheckResults:
                RetrieveCheckResults(representation);
                break;
            }
        }

        private void RetrieveCheckResults(IDocumentGuiRepresentation representation)
        {
            var checker = new AccountsProblemsChecker(reportSenderCore.GetAllAccounts(), reportSenderCore.GetActiveAccounts(), null, configuratorRunner);
            // When the checker returns true for the account situation, nothing is requested.
            if(checker.ShowWarningIfNeeded("Получение документов", "отправлять и получать документы"))
                return;
            reportSenderCore.RetrieveCheckResults(representation.DCType);
        }

        private void ReceivePrintedForms()
        {
            reportSenderCore.ReceivePrintedForms();
        }

        private void RetryPrintedFormRequest(IDocumentGuiRepresentation representation)
        {
            var doc = representation as PrintedFormDocumentGuiRepresentation;
            // Only printed-form representations whose form has not yet been received are
            // re-requested; the request is made for the parent document's DC as a one-element
            // array.
            if(doc == null || doc.Status == PrintFormStatus.Received)
                return;
            reportSenderCore.RequestPrintedForms(representation.DCType, new IDC[] {doc.ParentDocument.DC}, false);
        }

        private void SelectDocument(Guid documentId)
        {
            documentSelectable.SelectDocument(documentId);
        }

        private void ShowUnreceivedDocumentErrorForm(UnreceivedDocumentGuiRepresentation representation)
        {
            // Both a null representation and one without an unreceived document are skipped, as is
            // a missing alternative view info below.
            if(representation == null || representation.UnreceivedDocument == null)
                return;
            var data = representation.GetAlternativeViewInfo();
            if(data == null)
                return;
            // The title uses the document's UserType, which requires UnreceivedDocument to be a
            // DocumentStub at runtime; otherwise the cast throws.
            ErrorInfoForm.ShowDialog("Ошибка при приеме документа '" + ((DocumentStub)representation.UnreceivedDocument).UserType + "'", parentControl,
                                     data.ErrorData.Message, data.ErrorData.ExceptionData, data.ErrorData.HelpLink);
        }

        private readonly IDocumentsPrinter documentsPrinter;
        private readonly ReportSenderCore reportSenderCore;
        private readonly IDocumentSelectable documentSelectable;
        private readonly ContainerControl parentControl;
        private readonly IConfiguratorRunner configuratorRunner;
        private readonly IBadDCsMetricsSender badDCsMetricsSender;
        private readonly IBrowser browser;

        private static readonly ILog log = LogManager.GetLogger("");
    }
}
