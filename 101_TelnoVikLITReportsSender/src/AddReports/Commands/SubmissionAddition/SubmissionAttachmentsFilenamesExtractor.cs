/*
 * Collects the attachment names that a parsed Fns document declares in two properties, and wraps
 * each one as a SubmissionFileName that decides between exact and prefix matching.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;

using TelnoVik.LIT.KELite.Tools.Formats.Data;

namespace TelnoVik.LIT.ReportsSender.AddReports.Commands.SubmissionAddition
{
    public class SubmissionAttachmentsFilenamesExtractor : ISubmissionAttachmentsFilenamesExtractor
    {
        public IEnumerable<SubmissionFileName> ExtractFrom(KELiteFnsDocument submissionFormatsDocument)
        {
            if (submissionFormatsDocument == null)
            {
                throw new ArgumentNullException(nameof(submissionFormatsDocument));
            }
            KELiteAdditionalProperties documentProperties = submissionFormatsDocument.AdditionalProperties;
            string[] submissionSpecificAttachmentsFilenames = GetSubmissionSpecificAttachmentsFilenames(documentProperties);
            // Names from SubmissionSpecificFilenameAttachments come first, then those from the
            // JSON array. The Concat and Select are lazy, so each enumeration of the result builds
            // new SubmissionFileName objects.
            return documentProperties.SubmissionSpecificFilenameAttachments.Concat(submissionSpecificAttachmentsFilenames)
                                     .Select(x => new SubmissionFileName(x));
        }

        private static string[] GetSubmissionSpecificAttachmentsFilenames(KELiteAdditionalProperties documentProperties)
        {
            string filenameAttachments = documentProperties.FilenameAttachments;
            // FilenameAttachments holds a JSON array of strings; when the property is null, an
            // empty array is returned and nothing is parsed.
            if (filenameAttachments != null)
                return JsonConvert.DeserializeObject<string[]>(filenameAttachments);
            else
                return new string[0];
        }
    }
}
