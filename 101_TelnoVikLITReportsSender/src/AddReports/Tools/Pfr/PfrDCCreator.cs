/*
 * Creates one PFR report docflow from a bunch group and reports the outcome to a creation handler.
 * CreateDC runs creation through the add-document exception handler and fills in the organization
 * when the new docflow has none. It captures any exception instead of letting it escape. The
 * creation handler is then called every time, with the docflow and the exception each possibly
 * null, and the source files are removed only when a docflow was obtained.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrBunchesGrouping;
using TelnoVik.LIT.ReportsSender.AddReports.ExceptionHandlers;

namespace TelnoVik.LIT.ReportsSender.AddReports.Tools.Pfr
{
    // ReSharper disable once ClassNeverInstantiated.Global
    [UsedImplicitly]
    public class PfrDCCreator : IPfrDCCreator
    {
        private readonly IBunchGroupChecker bunchGroupChecker;
        private readonly IAddedFilesRemover addedFilesRemover;
        private readonly IPfrDCCreationExceptionHandler dcCreationExceptionHandler;
        private readonly IAddDocumentExceptionHandler exceptionHandler;
        private readonly IPfrCore pfrCore;

        public PfrDCCreator([NotNull] IPfrCore pfrCore,
                            [NotNull] IBunchGroupChecker bunchGroupChecker,
                            [NotNull] IAddedFilesRemover addedFilesRemover,
                            [NotNull] IAddDocumentExceptionHandler exceptionHandler,
                            [NotNull] IPfrDCCreationExceptionHandler dcCreationExceptionHandler)
        {
            this.pfrCore = pfrCore ?? throw new ArgumentNullException(nameof(pfrCore));
            this.bunchGroupChecker = bunchGroupChecker ?? throw new ArgumentNullException(nameof(bunchGroupChecker));
            this.addedFilesRemover = addedFilesRemover ?? throw new ArgumentNullException(nameof(addedFilesRemover));
            this.exceptionHandler = exceptionHandler ?? throw new ArgumentNullException(nameof(exceptionHandler));
            this.dcCreationExceptionHandler = dcCreationExceptionHandler ?? throw new ArgumentNullException(nameof(dcCreationExceptionHandler));
        }

        public void CreateDC([NotNull] IPfrBunchGroup bunchGroup, [NotNull] string[] fileNames, out IPFRReportDC pfrReportDc)
        {
            if (bunchGroup == null)
                throw new ArgumentNullException(nameof(bunchGroup));
            if (fileNames == null)
                throw new ArgumentNullException(nameof(fileNames));
            Exception creationException = null;
            pfrReportDc = null;
            try
            {
                var dc = HandleCreationFor(bunchGroup);
                // Assigned before ReassignDC, so if reassignment throws, the docflow is still
                // returned and passed to the handler together with the exception, and its files
                // are still removed.
                pfrReportDc = dc;
                ReassignDC(dc);
            }
            catch (Exception exception)
            {
                creationException = exception;
            }
            dcCreationExceptionHandler.Handle(pfrReportDc, creationException);

            if (pfrReportDc != null)
            {
                addedFilesRemover.Remove(fileNames);
            }
        }

        /// <summary>
        /// The docflow comes back through a captured local, so it stays null if RunDcCommand does
        /// not run the action to completion.
        /// </summary>
        private IPFRReportDC HandleCreationFor(IPfrBunchGroup bunchGroup)
        {
            IPFRReportDC dc = null;
            exceptionHandler.RunDcCommand(() => { dc = CreateFor(bunchGroup); });
            return dc;
        }

        private IPFRReportDC CreateFor(IPfrBunchGroup bunchGroup)
        {
            bunchGroupChecker.CheckBunchGroup(bunchGroup);
            // One document proxy is made per bunch item, built from the item's file; the second
            // argument to CreateDCFromFiles is always an empty array.
            var docProxies = bunchGroup.Items.Select(item => DocumentProxyFactory.Create(item.BunchDescriptorWithFile.File)).Cast<IDocumentProxy>();
            return pfrCore.CreateDCFromFiles(docProxies, new IFileDocumentProxy[0]);
        }

        /// <summary>
        /// Organization reassignment runs only when the docflow has no PFR organization yet, and it
        /// goes through the same exception-handling wrapper as creation.
        /// </summary>
        private void ReassignDC(IPFRReportDC dc)
        {
            if (dc.PfrOrganization == null)
            {
                exceptionHandler.RunDcCommand(() => { pfrCore.ReassignDCOrganization(dc, false); });
            }
        }
    }
}
