// TelnoVik.LIT.KELite.Tools.Formats(.Data), .Classification(.Data) and the document proxies of .Data: what the desktop
// program knows of a report file once its format is recognised (form, its version, taxpayer, check result).
using System;
using System.Collections.Generic;
using System.IO;
using TelnoVik.LIT.KELite.Tools.Classification.Data;
using TelnoVik.LIT.KELite.Tools.Data;

namespace TelnoVik.LIT.KELite.Tools.Data
{
    /// <summary>A document's content (the core's file documents extend it).</summary>
    public interface IDocumentProxy
    {
        IDataWithSize Data { get; }
    }
}

namespace TelnoVik.LIT.KELite.Tools.Formats.Data
{
    /// <summary>
    /// Result of a format check, of the operator's check and of the warrant's, from the best to the worst. The check's
    /// names (CheckOk, ...) are the same results.
    /// </summary>
    public enum KELiteCheckResult
    {
        Ok,
        Warning,
        Error,
        CheckOk = Ok,
        CheckWarning = Warning,
        CheckError = Error
    }

    public class KELiteDatePeriod
    {
        public DateTime Begin { get; set; }
        public DateTime End { get; set; }

        public bool Contains(DateTime date) => date >= Begin && date <= End;
        public override string ToString() => Begin.ToString("dd.MM.yyyy") + " - " + End.ToString("dd.MM.yyyy");
    }

    public class KELiteTaxPayer
    {
        public string Inn { get; set; }
        public string Kpp { get; set; }
        public string FullName { get; set; }
    }

    /// <summary>A recognised document: its form and the version of the form's format (GFV).</summary>
    public class KELiteDocument
    {
        public string FormName { get; set; }
        public string ShortFormName { get; set; }
        public string Gfv { get; set; }
        public KELiteTaxPayer TaxPayer { get; set; } = new KELiteTaxPayer();
        public KELiteDatePeriod Period { get; set; }
        public KELiteCheckResult CheckResult { get; set; }
    }

    /// <summary>Attachment names a tax report declares.</summary>
    public class KELiteAdditionalProperties
    {
        /// <summary>Attachment names as the report's JSON property gives them (may be null).</summary>
        public string FilenameAttachments { get; set; }
        public List<string> SubmissionSpecificFilenameAttachments { get; set; } = new List<string>();
    }

    public class KELiteFnsDocument : KELiteDocument
    {
        public KELiteAdditionalProperties AdditionalProperties { get; set; } = new KELiteAdditionalProperties();
    }

    /// <summary>A pension fund (ПФР) document; the organization's name stands in it as OrgName.</summary>
    public class KELitePfrDocument : KELiteDocument
    {
        public string OrgName { get; set; }
    }

    /// <summary>A social insurance fund (ФСС) document.</summary>
    public class KELiteFssDocument : KELiteDocument
    {
    }

    /// <summary>A statistics (Росстат) document.</summary>
    public class KELiteStatDocument : KELiteDocument
    {
    }

    /// <summary>A request for information (ИОН) to the tax service.</summary>
    public class KELiteIonDocument : KELiteDocument
    {
    }

    /// <summary>A request for information (ИОН) in the earlier format.</summary>
    public class KELiteIonDocumentOld : KELiteDocument
    {
    }

    /// <summary>Recognises a document's format; null when it is none the program knows.</summary>
    public interface IFormatsDocumentGetter
    {
        KELiteDocument TryGet(IDocumentProxy documentProxy);
    }
}

namespace TelnoVik.LIT.KELite.Tools.Formats
{
    /// <summary>Dates as the program shows them (Russian culture).</summary>
    public static class DateTimeFormats
    {
        public static string ToString(DateTime dateTime, string format) => dateTime.ToString(format, RussianEncodings.CultureInfo);
    }
}

namespace TelnoVik.LIT.KELite.Tools.Classification.Data
{
    /// <summary>A form of the classification.</summary>
    public class KELiteForm
    {
        public KELiteForm(string name, string shortName, string gfv)
        {
            Name = name;
            ShortName = shortName;
            Gfv = gfv;
        }

        public string Name { get; }
        public string ShortName { get; }
        public string Gfv { get; }
        public override string ToString() => Name;
    }
}

namespace TelnoVik.LIT.KELite.Tools.Classification
{
    public interface IFormsClassification
    {
        /// <summary>True when the content is an attachment of a VAT return; gives its form.</summary>
        bool IsNdsAttachment(Stream content, out KELiteForm form);
    }
}
