/*
 * Exposes the header data of a loaded PFR document as read-only properties, each of which forwards
 * to the CommonData object given to the internal constructor. Correction type and form type are
 * stored as abbreviation and expansion pairs. The string properties return only the expansion,
 * while GetCorrectionType and GetFormType return the whole pair. ParseNode and SplitNode let
 * derived documents split a data tree node. ParseNode also runs a syntax check and fails with
 * PFRDocumentException on a null node or on any logged error.
 */
namespace TelnoVik.LIT.DOM.Documents.PFR
{
    public class PFRDocument : DomDocument, IPFRDocument
    {
        internal PFRDocument(CommonData commonData)
        {
            this.commonData = commonData;
        }

        /// <summary>
        /// The error log is started before the Checker runs, so the count read afterwards covers
        /// what the syntax check logged. A single entry is enough to abort with
        /// PFRDocumentException.
        /// </summary>
        protected void ParseNode(DataTreeNode node)
        {
            if (node == null)
                throw new PFRDocumentException();
            Splitter.Split(node);
            ErrorLog log = dataTree.StartErrorLog();
            new Checker().Check(node, Category.Syntax, true);
            if (log.Count > 0)
                throw new PFRDocumentException();
            dataTree.StopErrorLog(log);
        }

        /// <summary>
        /// Does the same null check and split as ParseNode, without the syntax check or the error
        /// log.
        /// </summary>
        protected void SplitNode(DataTreeNode node)
        {
            if (node == null)
                throw new PFRDocumentException();
            Splitter.Split(node);
        }


        public string CorrectionType
        {
            get { return GetCorrectionType().Expansion; }
        }

        public string FormName
        {
            get { return commonData.FormName; }
        }

        public string FileName
        {
            get { return commonData.FileName; }
        }

        public string FormType
        {
            get { return GetFormType().Expansion; }
        }

        public string PFRRegistrationNumber
        {
            get { return commonData.PFRRegistrationNumber; }
        }

        public string EmployerName
        {
            get { return commonData.EmployerName; }
        }

        public int UnitBatchNumber
        {
            get { return commonData.UnitBatchNumber; }
        }

        public int UnitNumber
        {
            get { return commonData.UnitNumber; }
        }

        public int BatchNumber
        {
            get { return commonData.BatchNumber; }
        }

        public int CalculatingPeriod
        {
            get { return commonData.CalculatingPeriod; }
        }

        public int QuantityOfDocuments
        {
            get { return commonData.QuantityOfDocuments; }
        }

        public ReportingPeriod ReportingPeriod
        {
            get { return commonData.ReportingPeriod; }
        }

        public string Inn
        {
            get { return commonData.Inn; }
        }

        public string Kpp
        {
            get { return commonData.Kpp; }
        }

        public PfrFormat Format
        {
            get { return commonData.Format; }
        }

        public AbbreviatedValue GetCorrectionType()
        {
            return commonData.CorrectionType;
        }

        public AbbreviatedValue GetFormType()
        {
            return commonData.FormType;
        }

        /// <summary>
        /// An immutable pair of a short code and its readable text, both set only through the
        /// constructor. Readers build it with an empty abbreviation when they have only a number or
        /// a default text.
        /// </summary>
        public class AbbreviatedValue
        {
            public AbbreviatedValue(string abbreviation, string expansion)
            {
                Abbreviation = abbreviation;
                Expansion = expansion;
            }

            public string Abbreviation { get; private set; }

            public string Expansion { get; private set; }
        }

        private readonly CommonData commonData;
    }

    /// <summary>
    /// Thrown with one fixed message and no inner exception, whatever the cause in ParseNode or
    /// SplitNode.
    /// </summary>
    public class PFRDocumentException : System.ApplicationException
    {
        internal PFRDocumentException()
            : base("Не удалось загрузить документ")
        {
        }
    }
}
