/*
 * Prints documents of document circulations (DCs) after the user picks settings in dialog forms.
 * The single-document path shows a settings form and prints the given representation. The
 * many-document path builds match groups from the distinct orders of the given DCs and collects
 * the printable user types to offer in a selection form. It can reorder the DCs by organization
 * title, then passes the work to a progress form with PrintDCDocuments as its callback. Every
 * document ends in PrintDocument, which picks a printer by content type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;
using TelnoVik.LIT.Core;
using TelnoVik.LIT.KELite.Tools.PDF;
using TelnoVik.LIT.KELite.Tools.ProcessWrapper;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations;
using TelnoVik.LIT.ReportsSender.Presentation;
using TelnoVik.LIT.ReportsSender.Presentation.DCDocumentsOrders;
using TelnoVik.LIT.ReportsSender.Print.Printers;

namespace TelnoVik.LIT.ReportsSender.Print
{
    public class DocumentsPrinter : IDocumentsPrinter
    {
        public DocumentsPrinter(IGUIRepresentationsFactory guiRepresentationsFactory, IDCDocumentsOrderFactory documentsOrderFactory, IPrintDCSettingsProvider printDcSettingsProvider, IAcrobatReader acrobatReader)
        {
            this.guiRepresentationsFactory = guiRepresentationsFactory;
            this.documentsOrderFactory = documentsOrderFactory;
            this.printDcSettingsProvider = printDcSettingsProvider;
            this.acrobatReader = acrobatReader;
        }

        public void Print(IWin32Window parentForm, IDocumentGuiRepresentation documentGuiRepresentation)
        {
            var printForm = new PrintOneDocumentForm();
            if (DialogResult.OK == printForm.ShowDialog(parentForm))
            {
                PrintDocument(printForm.PrintDocumentSettings, documentGuiRepresentation);
            }
        }

        public void Print(IWin32Window parentForm, IList<IDC> dcs)
        {
            // An empty list returns before any form is shown, which also keeps dcs.First() below
            // from throwing.
            if (dcs.Count < 1) return;
            // The type passed to the selection form comes from the first DC only, so a mixed list
            // is shown under the first DC's type.
            var documentType = dcs.First().DCType;
            // Distinct collapses orders that compare equal, so DCs sharing an order do not repeat
            // its match groups. ToList runs the factory once here rather than on every later
            // enumeration.
            IEnumerable<DocumentMatchGroup> groups = dcs.Select(dc => documentsOrderFactory.Create(dc)).Distinct().SelectMany(order => order.GetDocuments()).ToList();
            // Deduplicated user types of printable documents across all DCs; two DCs that both
            // hold a "Declaration" document give one entry.
            string[] documentsUserTypes = groups.SelectMany(matchGroup => FindDocumentsUserTypes(dcs, matchGroup)).Distinct().ToArray();
            var printDocumentsForm = new PrintManyDocumentsForm(printDcSettingsProvider);
            printDocumentsForm.Init(documentType, documentsUserTypes);
            if (DialogResult.OK == printDocumentsForm.ShowDialog(parentForm))
            {
                var printDocumentSettings = printDocumentsForm.PrintDocumentSettings;
                var userDocumentTypes = printDocumentsForm.GetSelectedDocuments();
                // GroupBy keeps the first-seen order inside each group and OrderBy is stable, so
                // titles B, A, B give A's DC first, then both B DCs in their original order.
                if (printDocumentsForm.GroupByOrgs)
                {
                    dcs = dcs.GroupBy(GetOrganizationGroupTitle)
                             .OrderBy(group => group.Key)
                             .SelectMany(dcToPrints => dcToPrints)
                             .ToList();
                }
                PrintSelectedDocuments(parentForm, groups, dcs, userDocumentTypes, printDocumentSettings);
            }
        }

        /// <summary>
        /// Sort key: the organization title if the provider finds one, else the full report name
        /// for an FNS report DC, else an empty string, which sorts before any title.
        /// </summary>
        private string GetOrganizationGroupTitle(IDC dc)
        {
            IOrganization organization = organizationProvider.GetOrganization(dc);
            if (organization != null) return organization.Title;
            var reportDC = dc as IFnsReportDC;
            return reportDC != null ? reportDC.GetReport().FullName : string.Empty;
        }

        #region Содержимое

        private void PrintSelectedDocuments(IWin32Window parentForm, IEnumerable<DocumentMatchGroup> groups, IList<IDC> dcs, string[] documentTypes, PrintDocumentSettings printDocumentSettings)
        {
            using(var printProgressForm = new PrintProgressForm())
            {
                // The progress dialog gets PrintDCDocuments as a delegate; the using block
                // disposes it once the dialog closes.
                printProgressForm.Init(dcs, documentTypes, groups, printDocumentSettings, PrintDCDocuments);
                printProgressForm.ShowDialog(parentForm);
            }
        }
        
        [CanBeNull]
        private IEnumerable<string> FindDocumentsUserTypes(IEnumerable<IDC> dcs, DocumentMatchGroup documentMatchGroup)
        {
            // Only documents found in the content region and marked printable contribute, so the
            // form lists no type that could not be printed.
            return dcs.SelectMany(dc => documentMatchGroup.FindDocuments(dc.GetDocuments(), null, DocumentDisplayRegion.Content))
                .Where(doc => doc.IsPrintable)
                .Select(document => document.UserType);
        }

        private void PrintDCDocuments(IDC dc, string[] documentTypes, IEnumerable<DocumentMatchGroup> groups, PrintDocumentSettings printDocumentSettings)
        {
            var documents = dc.GetDocuments();
            // Only documents whose user type was selected in the form are printed.
            foreach (IDocument document in groups.SelectMany(group => group.FindDocuments(documents, null, DocumentDisplayRegion.Content)).Where(doc => documentTypes.Contains(doc.UserType)))
            {
                IDocumentGuiRepresentation documentGuiRepresentation = guiRepresentationsFactory.CreateRepresentation(document, null);
                // Documents whose representation reports it cannot print are skipped without
                // notice.
                if (documentGuiRepresentation.CanPrint)
                    PrintDocument(printDocumentSettings, documentGuiRepresentation);
            }
        }

        private void PrintDocument(PrintDocumentSettings printDocumentSettings, IDocumentGuiRepresentation documentGuiRepresentation)
        {
            IDocumentViewInfo documentViewInfo = documentGuiRepresentation.GetDocumentViewInfo();
            // The extension follows the content type. This name is used for the temporary PDF file
            // and as the document name given to the other printers.
            string filename = documentGuiRepresentation.FilenameInfo.GetSaveFilename(documentViewInfo.ContentType.FindExtension());
            PrintDocument(printDocumentSettings, documentViewInfo, filename);
        }

        private void PrintDocument(PrintDocumentSettings printDocumentSettings, IDocumentViewInfo documentViewInfo, string filename)
        {
            // PDF content is written to a temporary file through documentViewInfo.Save and printed
            // by path with the chosen copy count. It returns early and never reads
            // PrintDCSettings.
            if (documentViewInfo.ContentType == ContentType.PDF)
            {
                File filepath = CommandShellWrapper.SaveTemporaryFile(filename, documentViewInfo.Save);
                var pdfPrinter = new PDFDocumentPrinter(acrobatReader);
                pdfPrinter.SetPrinter(printDocumentSettings.Printer);
                pdfPrinter.Print(filepath.FullPath, printDocumentSettings.Copies);
                return;
            }

            PrintDCSettings printDcSettings = printDcSettingsProvider.Settings;
            IContentPrinter printer;

            // Only the HTML printer uses the two intervals from the settings file (1000 each by
            // default); any content type other than PDF or HTML goes to TextPrinter.
            if (documentViewInfo.ContentType == ContentType.Html)
                printer = new HtmlPrinter(printDcSettings.InterPrintingInterval, printDcSettings.BeforeDisposingInterval);
            else
                printer = new TextPrinter(null);

            printer.SetPrinter(printDocumentSettings.Printer);

            string documentData = documentViewInfo.GetPrintText();
            printer.Print(filename, documentData, printDocumentSettings.Copies);
        }

        #endregion Содержимое

        private readonly IGUIRepresentationsFactory guiRepresentationsFactory;
        private readonly IDCDocumentsOrderFactory documentsOrderFactory;
        private readonly IPrintDCSettingsProvider printDcSettingsProvider;
        /// <summary>
        /// Created here rather than passed in; only GetOrganizationGroupTitle uses it.
        /// </summary>
        private readonly IDCOrganizationProvider organizationProvider = new DCOrganizationProvider();
        private readonly IAcrobatReader acrobatReader;
    }
}
