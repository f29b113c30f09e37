using System.Collections.Generic;

namespace TelnoVik.Formats.Stat
{
    /// <summary>
    /// Properties of a statistics report as a properties getter reads them from the file.
    /// </summary>
    public interface IStatPropertiesGetter
    {
        int PeriodCode { get; }
        string PeriodCodeString { get; }
        DatePeriod Period { get; }
        string PeriodDescription { get; }
        string Okpo { get; }
        string Okud { get; }
        string Idf { get; }
        string Idp { get; }
        StatDocumentType ReportType { get; }
        string FileName { get; }
        IEnumerable<PropEntry> AdditionalProperties { get; }
    }
}
