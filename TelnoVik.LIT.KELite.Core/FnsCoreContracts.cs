// TelnoVik.LIT.KELite.Core: the cores of the docflows with the tax service that make docflows from files: tax reports,
// submissions of documents, and the reports of the earlier order kept as they came.
using System;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Submission;
using TelnoVik.LIT.KELite.Core.Data.MNSReport;
using TelnoVik.LIT.KELite.Core.Utility;

namespace TelnoVik.LIT.KELite.Core
{
    /// <summary>The docflow a file was made into, or why it could not be (the docflow may exist with an exception that warns of it).</summary>
    public class DCCreationResult<TDC> where TDC : class, IDC
    {
        public DCCreationResult(TDC dc, Exception exception)
        {
            if (dc == null && exception == null) throw new ArgumentException("Нет ни документооборота, ни ошибки");
            DC = dc;
            Exception = exception;
        }

        /// <summary>Null when no docflow was made.</summary>
        public TDC DC { get; }
        /// <summary>Null when all went well.</summary>
        public Exception Exception { get; }
    }

    /// <summary>Tax reports of the 534 order.</summary>
    public interface IFnsCore : IDCCore
    {
        /// <summary>
        /// Makes the report's file (with its attachments) into a docflow for the organization it names. The docflow is
        /// handed out as soon as it is made: an AddDocumentException thrown after that (a warning that the organization
        /// is not found) comes with it.
        /// </summary>
        void CreateDCFromFile(FnsDCCreationParams parameters, out IFns534ReportDC dc);

        /// <summary>Gives the docflow the organization its report names, as the accounts have it now.</summary>
        void ReassignDCOrganization(IFns534ReportDC dc);
    }

    /// <summary>Submissions of documents to the tax service.</summary>
    public interface IFns534SubmissionDCCore : IDCCore
    {
        /// <summary>Makes the inventory's file (with the attachments it lists) into a docflow for the organization it names.</summary>
        DCCreationResult<IFns534SubmissionDC> CreateDCFromFile(Fns534SubmissionDCCreationParams parameters);
    }

    /// <summary>Tax reports of the order before 534, kept as they came.</summary>
    public interface IOldFnsCore
    {
        /// <summary>The docflow with the id; null when there is none of this kind.</summary>
        MNSReportDC FindDC(Guid dcId);
    }
}
