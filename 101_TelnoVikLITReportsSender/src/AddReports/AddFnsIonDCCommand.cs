/*
 * Adds an FNS information-service request from a single file. Execute hands CreateDC to the
 * wrapper's CreateSafely together with a hint that is shown when creation fails. CreateDC asks the
 * ION core to build a document circulation from the file, rethrows any exception the core reports,
 * and then checks that the payer organization exists. The created DC is published, and the source
 * file is removed, even when the organization check throws.
 */
namespace TelnoVik.LIT.ReportsSender.AddReports
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using TelnoVik.LIT.KELite.Core;
    using TelnoVik.LIT.KELite.Core.Data;
    using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
    using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.ION;
    using TelnoVik.LIT.KELite.Core.Docflows.Adding;
    using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;
    using TelnoVik.LIT.KELite.Tools.Commands;
    using TelnoVik.LIT.ReportsSender.AddReports.Tools;

    public class AddFnsIonDCCommand : Command, IAddDCCommand
    {
        private readonly IAddFnsIonDCWrapper addFnsIonDCWrapper;
        private readonly IIonCore ionCore;
        private readonly IFnsIonPayerOrganizationChecker payerOrganizationChecker;
        private readonly IAddedFilesRemover addedFilesRemover;

        /// <summary>
        /// The base command title is the form name, a space and the bare file name. FormNames stays
        /// empty when the form name is blank or whitespace.
        /// </summary>
        public AddFnsIonDCCommand(
            [NotNull] IFileProperties fileProperties, 
            [NotNull] IAddFnsIonDCWrapper addFnsIonDCWrapper, 
            [NotNull] IIonCore ionCore, 
            [NotNull] IFnsIonPayerOrganizationChecker payerOrganizationChecker, 
            [NotNull] IAddedFilesRemover addedFilesRemover)
                : base(fileProperties.FormName + " " + Path.GetFileName(fileProperties.FilePath))
        {
            this.FormNames = !string.IsNullOrWhiteSpace(fileProperties.FormName) ? new[] { fileProperties.FormName } : new string[0];
            this.FileNames = new[] { fileProperties.FilePath };
            this.PossibleDCType = fileProperties.PossibleDCType;
            this.addFnsIonDCWrapper = addFnsIonDCWrapper ?? throw new ArgumentNullException("addFnsIonDCWrapper");
            this.ionCore = ionCore ?? throw new ArgumentNullException("ionCore");
            this.payerOrganizationChecker = payerOrganizationChecker ?? throw new ArgumentNullException("payerOrganizationChecker");
            this.addedFilesRemover = addedFilesRemover ?? throw new ArgumentNullException("addedFilesRemover");
        }

        public string[] FormNames { get; }

        public string[] FileNames { get; }

        public IDC DC { get; private set; }

        public string SuccessResultMessage => "Запрос успешно добавлен";

        public string ErrorResultMessage => "Запрос не добавлен.";

        public int FilesCount => this.FileNames.Length;

        public DCType? DCTypeToAdd => DCType.Ion;

        public PossibleDCType PossibleDCType { get; }

        /// <summary>
        /// The hint string reaches the user only through the wrapper, so its wording is part of the
        /// error text the wrapper shows.
        /// </summary>
        public override void Execute()
        {
            this.addFnsIonDCWrapper.CreateSafely(
                                                 this.CreateDC,
                                                 "Убедитесь, что Ваш пользователь не отключен. После этого попробуйте обновить информацию для него в меню \"Настройки/Пользователи и организации\", и запрос, возможно, удастся отправить.");
        }

        /// <summary>
        /// The file is always taken from FileNames[0], because the constructor builds an array that
        /// holds exactly one path.
        /// </summary>
        private void CreateDC()
        {
            var creationResult = this.ionCore.CreateDCFromFile(this.FileNames[0]);
            try
            {
                // The core returns its failure inside the result instead of throwing it.
                // Rethrowing it here lets the wrapper handle it and skips the organization check.
                if (creationResult.Exception != null)
                {
                    throw creationResult.Exception;
                }

                this.payerOrganizationChecker.CheckOrganizationExists(creationResult.DC, false);
            }
            finally
            {
                this.DC = creationResult.DC;
                if (this.DC != null)
                {
                    this.addedFilesRemover.Remove(this.FileNames);
                }
            }
        }
    }
}
