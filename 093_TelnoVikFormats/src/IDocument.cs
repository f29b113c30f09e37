using System.Collections.Generic;
using System.IO;
using Kontur.FormsClassification;
using Vostok.Logging.Abstractions;

namespace TelnoVik.Formats
{
    /// <summary>
    /// Description of a report read from its file: its kind, form version (gfv) and further properties.
    /// </summary>
    public interface IDocument
    {
        DocumentType DocType { get; }

        int Gfv { get; }

        List<PropEntry> AdditionalProperties { get; }
    }

    /// <summary>
    /// A report to the tax service (FNS) or an information request (ION).
    /// </summary>
    public interface IFnsDocument : IDocument
    {
        DatePeriod ReportingPeriod { get; }
        TaxPayer TaxPayer { get; }
        string IfnsCode { get; }
        string MriCode { get; }
        string SenderInn { get; }
        string SenderKpp { get; }
        string KodNo { get; }
        string PrizVidDoc { get; }
        string InfType { get; }
    }

    /// <summary>
    /// Properties of an FNS report as a properties getter reads them from the file.
    /// </summary>
    public interface IPropertiesGetter
    {
        string PrizVidDoc { get; }
        DatePeriod ReportingPeriod { get; }
        string SenderInn { get; }
        string SenderKpp { get; }
        TaxPayer TaxPayer { get; }
        string IfnsCode { get; }
        string MriCode { get; }
        string KodNo { get; }
        IEnumerable<PropEntry> AdditionalProperties { get; }
    }

    /// <summary>
    /// How a documents factory reads the properties: by the legacy format readers, by the local
    /// properties collectors (flash) or both.
    /// </summary>
    public enum DocumentsFactoryMode
    {
        LegacyFormatsOnly,
        LocalFlashWithFallback,
        LegacyFormatWithFlashDiff,
        Client,
        // The format factories name the plain legacy collect by these names; DocumentsFactory knows it as LegacyFormatsOnly.
        Default = LegacyFormatsOnly,
        Normal = LegacyFormatsOnly,
        Server = LegacyFormatsOnly,
        Full = LegacyFormatsOnly,
        LegacyFormats = LegacyFormatsOnly
    }

    public interface IDocumentsFactory<out T>
    {
        T Create(Stream content, string propertiesScenario = null);

        T Create(Stream content, IEnumerable<PropEntry> inputProperties, DocumentsFactoryMode mode = DocumentsFactoryMode.Default, ILog log = null, string propertiesScenario = null);
    }

    /// <summary>
    /// Kind of a statistics report file by its root element: report, draft or a bunch of them (otchets).
    /// The properties getter names them Type1, Type2 and Type3; Buh is an accounting statement.
    /// </summary>
    public enum StatDocumentType
    {
        Unknown,
        Report,
        Draft,
        Bunch,
        Buh,
        Type1 = Report,
        Type2 = Draft,
        Type3 = Bunch
    }
}
