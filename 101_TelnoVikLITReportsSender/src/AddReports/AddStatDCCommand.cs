/*
 * Adds a Rosstat report from a single file. Execute runs StatCore.CreateDCFromFile inside the stat
 * wrapper's CreateSafely. The lambda stores the result in DC, and the source file is removed only
 * if a DC was produced. The other members describe the command to the caller: form name, file
 * path, success and error messages, and the fixed DC type Stat.
 */
namespace TelnoVik.LIT.ReportsSender.AddReports
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using TelnoVik.LIT.KELite.Core;
    using TelnoVik.LIT.KELite.Core.Data;
    using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
    using TelnoVik.LIT.KELite.Core.Docflows.Adding;
    using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;
    using TelnoVik.LIT.KELite.Tools.Commands;
    using TelnoVik.LIT.ReportsSender.AddReports.Tools;

    public class AddStatDCCommand : Command, IAddDCCommand
    {
        private readonly IAddStatDCWrapper addStatDCWrapper;
        private readonly IStatCore statCore;
        private readonly IAddedFilesRemover addedFilesRemover;

        /// <summary>
        /// The command title is the fixed report label followed by the bare file name, with the
        /// directory part dropped.
        /// </summary>
        public AddStatDCCommand(
            [NotNull] IFileProperties fileProperties, 
            [NotNull] IAddStatDCWrapper addStatDCWrapper, 
            [NotNull] IStatCore statCore, 
            [NotNull] IAddedFilesRemover addedFilesRemover)
                : base("Отчет Росстат " + Path.GetFileName(fileProperties.FilePath))
        {
            this.FormNames = !string.IsNullOrWhiteSpace(fileProperties.FormName) ? new[] { fileProperties.FormName } : new string[0];
            this.FileNames = new[] { fileProperties.FilePath };
            this.PossibleDCType = fileProperties.PossibleDCType;
            this.addStatDCWrapper = addStatDCWrapper ?? throw new ArgumentNullException("addStatDCWrapper");
            this.statCore = statCore ?? throw new ArgumentNullException("statCore");
            this.addedFilesRemover = addedFilesRemover ?? throw new ArgumentNullException("addedFilesRemover");
        }

        public string[] FormNames { get; }

        public string[] FileNames { get; }

        public IDC DC { get; private set; }

        public string SuccessResultMessage => "Отчет успешно добавлен";

        public string ErrorResultMessage => "Документ не добавлен.";

        public int FilesCount => this.FileNames.Length;

        public DCType? DCTypeToAdd => DCType.Stat;

        public PossibleDCType PossibleDCType { get; }

        /// <summary>
        /// DC is assigned inside the lambda, so it reflects whatever the core returned while the
        /// wrapper ran it. If CreateSafely throws, the removal step below is skipped.
        /// </summary>
        public override void Execute()
        {
            this.addStatDCWrapper.CreateSafely(() => { this.DC = this.statCore.CreateDCFromFile(this.FileNames[0]); });
            // Removal depends on DC being non-null. A failed or empty creation therefore keeps the
            // file on disk.
            if (this.DC != null)
            {
                this.addedFilesRemover.Remove(this.FileNames);
            }
        }
    }
}
