/*
 * Start command that creates a PFR report DC from bunch files, with optional attachment and
 * check-protocol files. The constructor rejects null arguments and an empty bunch list. Execute
 * wraps every file name in a document proxy and passes the three arrays to the core. Any error
 * goes to the supplied display callback, and the UI is switched to the PFR view on every path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;
using TelnoVik.LIT.Core;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.ReportsSender.Data;

namespace TelnoVik.LIT.ReportsSender.StartCommands.Pfr
{
    public class AddPfrBunchesCommand : StartCommand
    {
        internal AddPfrBunchesCommand([NotNull] IList<string> bunchesFilenames, [NotNull] IList<string> attachmentsFilenames,
            [NotNull] IList<string> protocolsFilenames, [NotNull] Action<string, Exception, IWin32Window> showException)
        {
            if (bunchesFilenames == null)
                throw new ArgumentNullException("bunchesFilenames");
            if (attachmentsFilenames == null)
                throw new ArgumentNullException("attachmentsFilenames");
            if (protocolsFilenames == null)
                throw new ArgumentNullException("protocolsFilenames");
            if (showException == null)
                throw new ArgumentNullException("showException");
            // Only the bunch list must be non-empty; attachments and protocols may be empty lists.
            if (bunchesFilenames.Count == 0)
                throw new ArgumentException("Передан пустой список имен файлов пачек ПФР.");
            this.bunchesFilenames = bunchesFilenames;
            this.attachmentsFilenames = attachmentsFilenames;
            this.protocolsFilenames = protocolsFilenames;
            this.showException = showException;
        }

        public override void Execute(IReportSenderCoreForSimpleIntegration reportSenderCore)
        {
            try
            {
                // All three proxy arrays are built before the core is called, so a file that fails
                // to wrap stops the command before any report DC is created.
                Func<string, IFileDocumentProxy> createDocumentProxy = filename => DocumentProxyFactory.Create(new File(filename));
                IFileDocumentProxy[] bunchesProxies = bunchesFilenames.Select(createDocumentProxy).ToArray();
                IFileDocumentProxy[] attachmentsProxies = attachmentsFilenames.Select(createDocumentProxy).ToArray();
                IFileDocumentProxy[] protocolsProxies = protocolsFilenames.Select(createDocumentProxy).ToArray();
                reportSenderCore.CreatePfrReportDC(bunchesProxies, attachmentsProxies, protocolsProxies);
            }
            catch (Exception e)
            {
                // The exception is shown with no owner window and is not rethrown.
                showException.Invoke("Ошибка при добавлении сведений ПФР.", e, null);
            }
            finally
            {
                // Runs after success and failure alike, so the view always ends on PFR.
                reportSenderCore.SwitchUIToViewAtStartup(DCType.Pfr);
            }
        }

        [NotNull] private readonly IList<string> bunchesFilenames;
        [NotNull] private readonly IList<string> attachmentsFilenames;
        private readonly IList<string> protocolsFilenames;
        private readonly Action<string, Exception, IWin32Window> showException;
    }
}
