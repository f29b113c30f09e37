/*
 * Turns report file groups into add commands, choosing between a warrant command and the FNS
 * report command for each group. The constructor checks all its dependencies once, and every
 * command it creates shares them. A group goes to AddFnsWarrantCommand only when it has no
 * attachments and its main file resolves to a defined warrant type. Every other group becomes an
 * AddFnsReportDCCommand, including any group with attachments, whose main file is never checked
 * for a warrant type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.Core;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.Manager;
using TelnoVik.LIT.KELite.Tools.Formats;
using TelnoVik.LIT.KELite.Tools.Warrant;
using TelnoVik.LIT.ReportsSender.AddReports.ExceptionHandlers;
using TelnoVik.LIT.ReportsSender.AddReports.Tools;

namespace TelnoVik.LIT.ReportsSender.AddReports
{
    public class AddFnsReportDCCommandFactory
    {
        public AddFnsReportDCCommandFactory(
            [NotNull] ISessionContainerFactory sessionContainerFactory,
            [NotNull] IFnsCore fnsCore,
            [NotNull] IFnsReportConstraintsChecker constraintsChecker,
            [NotNull] IAddDocumentExceptionHandler exceptionHandler,
            [NotNull] IWarrantDBCacheItemFactory warrantDBCacheItemFactory,
            [NotNull] IKELiteDocumentsCreator keLiteDocumentsCreator,
            [NotNull] IAddedFilesRemover addedFilesRemover)
        {
            if (sessionContainerFactory == null)
                throw new ArgumentNullException("sessionContainerFactory");
            if (fnsCore == null)
                throw new ArgumentNullException("fnsCore");
            if (constraintsChecker == null)
                throw new ArgumentNullException("constraintsChecker");
            if (exceptionHandler == null)
                throw new ArgumentNullException("exceptionHandler");
            if (warrantDBCacheItemFactory == null)
                throw new ArgumentNullException("warrantDBCacheItemFactory");
            if (keLiteDocumentsCreator == null)
                throw new ArgumentNullException("keLiteDocumentsCreator");
            if (addedFilesRemover == null)
                throw new ArgumentNullException("addedFilesRemover");

            this.sessionContainerFactory = sessionContainerFactory;
            this.fnsCore = fnsCore;
            this.constraintsChecker = constraintsChecker;
            this.exceptionHandler = exceptionHandler;
            this.warrantDBCacheItemFactory = warrantDBCacheItemFactory;
            this.keLiteDocumentsCreator = keLiteDocumentsCreator;
            this.addedFilesRemover = addedFilesRemover;
        }

        /// <summary>
        /// Produces one command per group, in input order. ToList builds every command before
        /// returning, and an empty sequence gives an empty list.
        /// </summary>
        public List<IAddDCCommand> CreateCommands(IEnumerable<ReportFilesGroup> sources)
        {
            return sources.Select(CreateCommand).ToList();
        }

        private IAddDCCommand CreateCommand(ReportFilesGroup group)
        {
            // The warrant check runs only for single-file groups. For example, a lone main file
            // with a defined warrant type becomes a warrant command, while the same file with one
            // attachment becomes a report command.
            if (group.Attachments.Count == 0)
            {
                var file = group.MainFile;
                var warrantType = WarrantTypeResolver.GetWarrantTypeSafely(file);
                // The warrant command gets the form name, the file path and the possible DC type
                // instead of the group itself, and it uses the session and warrant cache factories
                // rather than fnsCore.
                if (warrantType != WarrantType.Undefined)
                    return new AddFnsWarrantCommand(sessionContainerFactory, warrantDBCacheItemFactory, group.ReportFormname, file.FullPath, warrantType, keLiteDocumentsCreator, group.MainFilePossibleDCType, addedFilesRemover);
            }
            // This is the fallback for groups with attachments and for single files whose warrant
            // type is Undefined.
            return new AddFnsReportDCCommand(fnsCore, constraintsChecker, exceptionHandler, group, addedFilesRemover);
        }

        private readonly IFnsCore fnsCore;
        private readonly ISessionContainerFactory sessionContainerFactory;
        private readonly IAddDocumentExceptionHandler exceptionHandler;
        private readonly IWarrantDBCacheItemFactory warrantDBCacheItemFactory;
        private readonly IKELiteDocumentsCreator keLiteDocumentsCreator;
        private readonly IAddedFilesRemover addedFilesRemover;
        private readonly IFnsReportConstraintsChecker constraintsChecker;
    }
}
