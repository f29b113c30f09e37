// TelnoVik.LIT.KELite.Tools.Formats(.Data), .Classification(.Data) and the document proxies of .Data: what the desktop
// program knows of a report file once its format is recognised (form, its version, taxpayer, check result).
using System;
using System.Collections.Generic;
using System.IO;
using TelnoVik.LIT.KELite.Tools.Classification.Data;
using TelnoVik.LIT.KELite.Tools.Data;

namespace TelnoVik.LIT.KELite.Tools.Data
{
    /// <summary>A document's content.</summary>
    public interface IDocumentProxy
    {
        IDataWithSize Data { get; }
    }

    /// <summary>A document kept in a file.</summary>
    public interface IFileDocumentProxy : IDocumentProxy
    {
        string FileName { get; }
        long Size { get; }
    }

    public class FileDocumentProxy : IFileDocumentProxy
    {
        public FileDocumentProxy(string fileName)
        {
            FileName = fileName ?? throw new ArgumentNullException(nameof(fileName));
        }

        public string FileName { get; }
        public long Size => new FileInfo(FileName).Length;
        public IDataWithSize Data => new FileData(FileName);
    }

    public static class DocumentProxyFactory
    {
        public static IFileDocumentProxy Create(TelnoVik.LIT.Core.IFile file) => new FileDocumentProxy(file.FullPath);
        public static IFileDocumentProxy Create(string fileName) => new FileDocumentProxy(fileName);
    }
}

namespace TelnoVik.LIT.KELite.Tools.Formats.Data
{
    /// <summary>Result of a format check, of the operator's check and of the warrant's.</summary>
    public enum KELiteCheckResult
    {
        Ok,
        Warning,
        Error,
        CheckOk,
        CheckWarning,
        CheckError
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

    /// <summary>Recognises a document's format; null when it is none the program knows.</summary>
    public interface IFormatsDocumentGetter
    {
        KELiteDocument TryGet(IDocumentProxy documentProxy);
    }
}

namespace TelnoVik.LIT.KELite.Tools.Formats
{
    /// <summary>Formats whose documents the program accepts.</summary>
    public static class KELiteFormats
    {
        public static bool IsXml(string fileName) => string.Equals(Path.GetExtension(fileName), ".xml", StringComparison.OrdinalIgnoreCase);
    }
}

namespace TelnoVik.LIT.KELite.Tools.Classification.Data
{
    /// <summary>A form of the classification.</summary>
    public class KELiteForm
    {
        public KELiteForm(string name, string gfv)
        {
            Name = name;
            Gfv = gfv;
        }

        public string Name { get; }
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
