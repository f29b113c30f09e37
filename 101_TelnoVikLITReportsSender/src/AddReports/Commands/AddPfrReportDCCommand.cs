/*
 * Turns one group of PFR report bunches into an add command. The constructor checks its inputs,
 * takes the command description from the description factory, and precomputes the form and file
 * names through the two extractors. Execute passes the group and those file names to the shared DC
 * creator, and the created circulation is then exposed through DC.
 */
using System;
using JetBrains.Annotations;
using log4net;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrBunchesGrouping;
using TelnoVik.LIT.KELite.Core.Docflows.Adding;
using TelnoVik.LIT.KELite.Tools.Commands;
using TelnoVik.LIT.KELite.Tools.Extensions;
using TelnoVik.LIT.ReportsSender.AddReports.Tools.Pfr;

namespace TelnoVik.LIT.ReportsSender.AddReports.Commands
{
    public class AddPfrReportDCCommand : Command, IAddDCCommand
    {
        public AddPfrReportDCCommand(
            [NotNull] IPfrBunchGroup bunchGroup,
            [NotNull] IPfrDCCreator pfrDcCreator,
            [NotNull] IBunchGroupDescriptionFactory bunchGroupDescriptionFactory,
            [NotNull] IBunchGroupFormNamesExtractor bunchGroupFormNamesExtractor,
            [NotNull] IBunchGroupFileNamesExtractor bunchGroupFileNamesExtractor
            )
            : base(bunchGroupDescriptionFactory.CreateFor(bunchGroup))
        {
            if(bunchGroupFormNamesExtractor == null)
                throw new ArgumentNullException("bunchGroupFormNamesExtractor");

            if(bunchGroupFileNamesExtractor == null)
                throw new ArgumentNullException("bunchGroupFileNamesExtractor");

            if(bunchGroup == null)
                throw new ArgumentNullException("bunchGroup");

            if(pfrDcCreator == null)
                throw new ArgumentNullException("pfrDcCreator");

            // A group with no items is rejected, so a constructed command starts with a FilesCount
            // of at least 1.
            if(bunchGroup.Items.IsEmpty())
                throw new ArgumentException("Группа не содержит элементов", "bunchGroup");

            this.bunchGroup = bunchGroup;
            this.pfrDcCreator = pfrDcCreator;
            FormNames = bunchGroupFormNamesExtractor.ExtractFrom(bunchGroup);
            FileNames = bunchGroupFileNamesExtractor.ExtractFrom(bunchGroup);
        }

        public override void Execute()
        {
            IPFRReportDC createdDC = null;
            try
            {
                // The creator returns the circulation through an out parameter bound to the local.
                // A value it assigned before throwing is therefore still seen by the finally block
                // and stored in DC; otherwise DC stays null.
                pfrDcCreator.CreateDC(bunchGroup, FileNames, out createdDC);
            }
            finally
            {
                DC = createdDC;
            }
        }

        public string[] FormNames { get; private set; }
        public string[] FileNames { get; private set; }
        public IDC DC { get; private set; }
        public string SuccessResultMessage { get { return string.Format("Добавлено"); } }
        public string ErrorResultMessage { get { return string.Format("Не добавлено."); } }
        /// <summary>
        /// Counts the group's items, not the extracted FileNames, so the two figures can differ.
        /// </summary>
        public int FilesCount { get { return bunchGroup.Items.Count; } }
        public DCType? DCTypeToAdd { get { return DCType.Pfr; } }
        public PossibleDCType PossibleDCType { get { return PossibleDCType.PfrReport; } }

        private readonly IPfrBunchGroup bunchGroup;
        private readonly IPfrDCCreator pfrDcCreator;
    }
}
