namespace TelnoVik.Formats
{
    /// <summary>
    /// Kind of a document the formats read. The factories check a document's kind under their own name:
    /// the ION factory under Ion (an ION document is an FNS document), the PFR factory under
    /// DeclarationPFRSFR, the statistics factory under ReportsPFRSFR.
    /// </summary>
    public enum DocumentType
    {
        Unknown = 0,
        Fns = 1,
        Stat = 2,
        Pfr = 4,
        Fss = 5,
        Sfr = 6,
        Ion = Fns,
        DeclarationPFRSFR = Pfr,
        ReportsPFRSFR = Stat
    }

    /// <summary>
    /// A report file that is not of the format expected, or is damaged.
    /// </summary>
    public class DocumentFormatException : System.Exception
    {
        public DocumentFormatException(string message)
            : base(message)
        {
        }

        public DocumentFormatException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
