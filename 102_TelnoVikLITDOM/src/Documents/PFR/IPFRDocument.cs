using System;

namespace TelnoVik.LIT.DOM.Documents.PFR
{
    /// <summary>
    /// Header of a PFR report as read from its file.
    /// </summary>
    public interface IPFRDocument
    {
        string CorrectionType { get; }
        string FormName { get; }
        string FileName { get; }
        string FormType { get; }
        string PFRRegistrationNumber { get; }
        string EmployerName { get; }
        int UnitBatchNumber { get; }
        int UnitNumber { get; }
        int BatchNumber { get; }
        int CalculatingPeriod { get; }
        int QuantityOfDocuments { get; }
        ReportingPeriod ReportingPeriod { get; }
        string Inn { get; }
        string Kpp { get; }
        PfrFormat Format { get; }
    }

    /// <summary>
    /// A PFR report in the ЭДПФР envelope, with the envelope's identifier and time.
    /// </summary>
    public interface IEDPFRDocument : IPFRDocument
    {
        Guid DocumentId { get; }
        DateTime? DocumentDateTime { get; }
    }
}
