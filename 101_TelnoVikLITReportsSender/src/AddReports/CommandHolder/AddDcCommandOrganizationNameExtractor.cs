/*
 * Builds a display name for the organization behind an add command. The command's first file is
 * parsed into a format document, and the name is taken from whichever of the two known document
 * types it turns out to be. Individuals get a fixed prefix. Only the formats document getter is
 * held as state.
 */
using System;

using TelnoVik.LIT.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Formats.Data;

namespace TelnoVik.LIT.ReportsSender.AddReports.CommandHolder
{
    public class AddDcCommandOrganizationNameExtractor : IAddDcCommandOrganizationNameExtractor
    {
        public AddDcCommandOrganizationNameExtractor([NotNull] IFormatsDocumentGetter formatsDocumentGetter)
        {
            this.formatsDocumentGetter = formatsDocumentGetter ?? throw new ArgumentNullException(nameof(formatsDocumentGetter));
        }

        /// <summary>
        /// Returns null when no name is found. That includes the case where parsing yields no
        /// document, because the null from TryGet falls through both type checks in
        /// FindOrganizationName. The InnKpp is used only for its IsIndividual flag.
        /// </summary>
        public string Extract(IAddDCCommand addDcCommand, InnKpp organizationInnKpp)
        {
            if (addDcCommand == null)
            {
                throw new ArgumentNullException(nameof(addDcCommand));
            }
            if (organizationInnKpp == null)
            {
                throw new ArgumentNullException(nameof(organizationInnKpp));
            }
            
            // Only the first entry of FileNames is read, so the command must carry at least one
            // file name.
            var xmlPath = addDcCommand.FileNames[0];
            var file = new File(xmlPath);
            var xmlDocument = formatsDocumentGetter.TryGet(DocumentProxyFactory.Create(file));

            var foundName = FindOrganizationName(xmlDocument);
            if (string.IsNullOrWhiteSpace(foundName))
            {
                return null;
            }

            return organizationInnKpp.IsIndividual
                       ? $"ИП {foundName}"
                       : foundName;
        }

        private string FindOrganizationName(KELiteDocument document)
        {
            var fnsSbxmlDocument = document as KELiteFnsDocument;
            if (fnsSbxmlDocument != null)
                return fnsSbxmlDocument.TaxPayer.FullName;

            var pfrSbxmlDocument = document as KELitePfrDocument;
            if (pfrSbxmlDocument != null)
                return pfrSbxmlDocument.OrgName;

            return null;
        }

        private readonly IFormatsDocumentGetter formatsDocumentGetter;
    }
}
