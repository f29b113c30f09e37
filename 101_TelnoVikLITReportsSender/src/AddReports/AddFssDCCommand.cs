/*
 * Command for FSS report files. Execute always throws an AddDocumentErrorException, so no document
 * circulation is ever created, DC stays null and the file is never removed. The constructor still
 * records the form name, the path and the possible DC type, and it rejects null dependencies, so
 * the command can be listed and counted like the other add commands.
 */
namespace TelnoVik.LIT.ReportsSender.AddReports
{
    using System;
    using System.IO;

    using TelnoVik.LIT.KELite.Core;
    using TelnoVik.LIT.KELite.Core.Data;
    using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
    using TelnoVik.LIT.KELite.Core.Docflows.Adding;
    using TelnoVik.LIT.KELite.Tools.Commands;
    using TelnoVik.LIT.ReportsSender.AddReports.Tools;

    public class AddFssDCCommand : Command, IAddDCCommand
    {
        private readonly IFssCore fssCore;
        private readonly IAddedFilesRemover addedFilesRemover;

        public AddFssDCCommand(IFileProperties fileProperties, [NotNull] IFssCore fssCore, [NotNull] IAddedFilesRemover addedFilesRemover)
            : base("Отчет " + Path.GetFileName(fileProperties.FilePath))
        {
            // FormNames is empty when the form name is blank. FilesCount is always 1.
            this.FormNames = !string.IsNullOrWhiteSpace(fileProperties.FormName) ? new[] { fileProperties.FormName } : new string[0];
            this.FileNames = new[] { fileProperties.FilePath };
            this.PossibleDCType = fileProperties.PossibleDCType;
            this.fssCore = fssCore ?? throw new ArgumentNullException("fssCore");
            this.addedFilesRemover = addedFilesRemover ?? throw new ArgumentNullException("addedFilesRemover");
        }

        /// <summary>
        /// The exception is thrown on every call, with no state checks first.
        /// </summary>
        public override void Execute()
        {
            throw new KELite.Core.Tool.AddDocumentWrapping.AddDocumentErrorException("Отправка отчётов ФСС больше не поддерживается в КЭ-Лайт");
        }

        public string[] FormNames { get; }

        public string[] FileNames { get; }

        public IDC DC { get; private set; }

        public string SuccessResultMessage => "Отчет успешно добавлен";

        public string ErrorResultMessage => "Документ не добавлен.";

        public int FilesCount => this.FileNames.Length;

        public DCType? DCTypeToAdd => DCType.Fss;

        public PossibleDCType PossibleDCType { get; }
    }
}
