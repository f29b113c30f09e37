/*
 * Header data shared by PFR documents; the ЕДПФР readers set batch, unit batch and unit numbers to
 * 0, the document count to 1, and CalculatingPeriod to the reporting year.
 */
namespace TelnoVik.LIT.DOM.Documents.PFR
{
    internal class CommonData
    {
        public string FileName;
        public string FormName;
        public string PFRRegistrationNumber;
        public string EmployerName;
        public int BatchNumber;
        public int UnitBatchNumber;
        public int UnitNumber;
        public int QuantityOfDocuments;
        public string Inn;
        public string Kpp;
        public int CalculatingPeriod;
        public ReportingPeriod ReportingPeriod;
        public PFRDocument.AbbreviatedValue CorrectionType;
        public PFRDocument.AbbreviatedValue FormType;
        public PfrFormat Format;
    }
}
