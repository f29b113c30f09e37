namespace TelnoVik.LIT.DOM.Documents.PFR
{
    /// <summary>
    /// Generation of a PFR file format: up to the 6th (dates as dd/MM/yyyy), the 7th (ФайлПФР, dates as
    /// dd.MM.yyyy) and the electronic ЭДПФР envelope.
    /// </summary>
    public enum PfrFormat
    {
        Format6AndLess,
        Format7,
        FormatEDPFR
    }
}
