// TelnoVik.LIT.KELite.Core.Tool.ReportAttachments: the files a tax report names as its attachments (the sections of a
// VAT return sent as files of their own), and what can be wrong with a report's set of files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using TelnoVik.LIT.KELite.Tools.Formats.Data;

namespace TelnoVik.LIT.KELite.Core.Tool.ReportAttachments
{
    /// <summary>The kind of an attachment of a VAT return, by its section.</summary>
    public enum ReportAttachmentType
    {
        Unknown,
        /// <summary>Section 8: the purchase book.</summary>
        Section8,
        /// <summary>Section 8, appendix 1: the additional sheets of the purchase book.</summary>
        Section81,
        /// <summary>Section 9: the sales book.</summary>
        Section9,
        /// <summary>Section 9, appendix 1: the additional sheets of the sales book.</summary>
        Section91,
        /// <summary>Section 10: the journal of invoices issued.</summary>
        Section10,
        /// <summary>Section 11: the journal of invoices received.</summary>
        Section11,
        /// <summary>Section 12: the invoices of point 5 of article 173.</summary>
        Section12
    }

    /// <summary>What is wrong with a report's set of files.</summary>
    public enum ReportFilesProblemType
    {
        /// <summary>An attachment the report names was not found beside it.</summary>
        NotFoundAttachment,
        /// <summary>Several files answer to one attachment the report names.</summary>
        NeedsAttention,
        /// <summary>A file looks like a report's attachment, but no report given with it names it.</summary>
        NotAReportAttachment,
        /// <summary>A file that is no report: there is no report in XML for it to be an attachment of.</summary>
        NoXmlReportForNdsAttachment
    }

    public interface IAttachmentFileNamesExtractor
    {
        /// <summary>The names of the files the report names as its attachments, each with its kind; none for another document.</summary>
        IEnumerable<KeyValuePair<ReportAttachmentType, string>> GetReportAttachmentFilenames(KELiteDocument document);
    }

    /// <summary>The names come as the report's property of its attachments gives them (a JSON list); the kind is read from a name's prefix.</summary>
    public class AttachmentFileNamesExtractor : IAttachmentFileNamesExtractor
    {
        private static readonly KeyValuePair<string, ReportAttachmentType>[] prefixes =
            {
                new KeyValuePair<string, ReportAttachmentType>("NO_NDS.81_", ReportAttachmentType.Section81),
                new KeyValuePair<string, ReportAttachmentType>("NO_NDS.91_", ReportAttachmentType.Section91),
                new KeyValuePair<string, ReportAttachmentType>("NO_NDS.10_", ReportAttachmentType.Section10),
                new KeyValuePair<string, ReportAttachmentType>("NO_NDS.11_", ReportAttachmentType.Section11),
                new KeyValuePair<string, ReportAttachmentType>("NO_NDS.12_", ReportAttachmentType.Section12),
                new KeyValuePair<string, ReportAttachmentType>("NO_NDS.8_", ReportAttachmentType.Section8),
                new KeyValuePair<string, ReportAttachmentType>("NO_NDS.9_", ReportAttachmentType.Section9)
            };

        public IEnumerable<KeyValuePair<ReportAttachmentType, string>> GetReportAttachmentFilenames(KELiteDocument document)
        {
            var filenameAttachments = (document as KELiteFnsDocument)?.AdditionalProperties?.FilenameAttachments;
            if (string.IsNullOrWhiteSpace(filenameAttachments))
                return Enumerable.Empty<KeyValuePair<ReportAttachmentType, string>>();
            return (JsonConvert.DeserializeObject<string[]>(filenameAttachments) ?? new string[0])
                   .Where(name => !string.IsNullOrWhiteSpace(name))
                   .Select(name => new KeyValuePair<ReportAttachmentType, string>(KindOf(name), name))
                   .ToList();
        }

        private static ReportAttachmentType KindOf(string fileName)
        {
            var name = Path.GetFileName(fileName);
            foreach (var prefix in prefixes)
                if (name.StartsWith(prefix.Key, StringComparison.OrdinalIgnoreCase))
                    return prefix.Value;
            return ReportAttachmentType.Unknown;
        }
    }
}
