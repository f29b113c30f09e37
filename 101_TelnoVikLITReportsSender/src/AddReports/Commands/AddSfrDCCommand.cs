/*
 * Wraps one report file as a command that turns it into a report document and records the result
 * in DC. The constructor takes the form name, path and possible type from the file properties.
 * Execute asks the SFR core to create the document from that single file and deletes the added
 * files only when a document came back. Any failure is rethrown as AddDocumentErrorException, so
 * callers catch one exception type. The result message, the file count and the fixed SFR type let
 * callers report on the command after it has run.
 */
using System;

using JetBrains.Annotations;

using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.AccountSelectors.Exceptions;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Docflows.Adding;
using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;
using TelnoVik.LIT.KELite.Tools.Commands;
using TelnoVik.LIT.ReportsSender.AddReports.Tools;

namespace TelnoVik.LIT.ReportsSender.AddReports.Commands
{
    public class AddSfrDCCommand : Command, IAddDCCommand
    {
        /// <summary>
        /// The command title is the fixed prefix followed by the file name without its directory,
        /// so a path ending in "\in\a.xml" gives the prefix plus "a.xml". FormNames is empty when
        /// the form name is null or whitespace, otherwise it has one element. FileNames always
        /// holds exactly the one path.
        /// </summary>
        public AddSfrDCCommand(IFileProperties fileProperties, [NotNull] ISfrCore sfrCore,
                               [NotNull] IAddedFilesRemover addedFilesRemover)
            : base("Отчет " + System.IO.Path.GetFileName(fileProperties.FilePath))
        {
            FormNames = !string.IsNullOrWhiteSpace(fileProperties.FormName) ? new[] {fileProperties.FormName} : new string[0];
            FileNames = new[] {fileProperties.FilePath};
            PossibleDCType = fileProperties.PossibleDCType;
            this.sfrCore = sfrCore ?? throw new ArgumentNullException(nameof(sfrCore));
            this.addedFilesRemover = addedFilesRemover ?? throw new ArgumentNullException(nameof(addedFilesRemover));
        }

        public override void Execute()
        {
            try
            {
                // Only FileNames[0] is read, which matches the single path set in the constructor.
                // When DC comes back null, the source file is left in place.
                DC = sfrCore.CreateDCFromFile(new FileDocumentProxy(FileNames[0])).DC;
                if (DC != null)
                    addedFilesRemover.Remove(FileNames);
            }
            catch (NoSuitableAccountException noSuitableAccountException)
            {
                // The three selection failures here keep their ShortMessage and Comment, so the
                // user sees both the short text and the detail.
                throw new AddDocumentErrorException(noSuitableAccountException.ShortMessage, noSuitableAccountException.Comment, noSuitableAccountException);
            }
            catch (NoSuitableOrganizationException noSuitableOrganizationException)
            {
                throw new AddDocumentErrorException(noSuitableOrganizationException.ShortMessage, noSuitableOrganizationException.Comment, noSuitableOrganizationException);
            }
            catch (AmbiguousAccountSelectionException ambiguousAccountSelectionException)
            {
                throw new AddDocumentErrorException(ambiguousAccountSelectionException.ShortMessage, ambiguousAccountSelectionException.Comment, ambiguousAccountSelectionException);
            }
            catch (AmbiguousOrganizationSelectionException ambiguousOrganizationSelectionException)
            {
                // This case passes only Message, with no separate comment.
                throw new AddDocumentErrorException(ambiguousOrganizationSelectionException.Message, ambiguousOrganizationSelectionException);
            }
            catch (Exception exception)
            {
                // Any other failure becomes an error with the original message, and the original
                // is kept as the inner exception.
                throw new AddDocumentErrorException(exception.Message, exception);
            }
        }

        public string[] FormNames { get; }
        public string[] FileNames { get; }
        public IDC DC { get; private set; }

        public string SuccessResultMessage
        {
            get { return "Отчет успешно добавлен"; }
        }

        public string ErrorResultMessage
        {
            get { return "Документ не добавлен."; }
        }

        public int FilesCount
        {
            // Always 1, because the constructor stores a single path.
            get { return FileNames.Length; }
        }

        public DCType? DCTypeToAdd
        {
            // Fixed to ReportSFR whatever PossibleDCType holds.
            get { return DCType.ReportSFR; }
        }

        public PossibleDCType PossibleDCType { get; }

        private readonly ISfrCore sfrCore;
        private readonly IAddedFilesRemover addedFilesRemover;
    }
}
