// TelnoVik.LIT.KELite.Core.ViewDescriptors.Fns534Submission: a submission of documents as its list shows it.
using System;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Submission;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Submission.Documents;

namespace TelnoVik.LIT.KELite.Core.ViewDescriptors.Fns534Submission
{
    public interface IFns534SubmissionDCViewDescriptor : IDCViewDescriptor
    {
        string FormName { get; }
        string Knd { get; }
        /// <summary>"первичный" or "корректирующий".</summary>
        string PrizVidDok { get; }
        DateTime BeginPeriod { get; }
        DateTime EndPeriod { get; }
        string SubmissionInn { get; }
        string SubmissionKpp { get; }
        string TaxPayerFullName { get; }
        /// <summary>The code of the inspection the submission is addressed to.</summary>
        string InspectionCode { get; }
        /// <summary>Where the printed form is.</summary>
        PrintFormStatus PrintStatus { get; }
        /// <summary>The code of the inspection it is for, when it is not the one it is addressed to; empty otherwise.</summary>
        string TerritorialInspectionCode { get; }
    }

    /// <summary>The submission's values, read from its inventory when the descriptor is made.</summary>
    public class Fns534SubmissionDCViewDescriptor : DCViewDescriptor, IFns534SubmissionDCViewDescriptor
    {
        public Fns534SubmissionDCViewDescriptor(IFns534SubmissionDC dc) : base(dc)
        {
            var document = dc.FindDocument<Fns534SubmissionDocument>() ?? throw new ArgumentException($"В документообороте {dc.Id} нет представления", nameof(dc));
            FormName = document.FormName;
            Knd = document.Knd;
            PrizVidDok = document.PrizVidDoc;
            BeginPeriod = document.ReportingPeriodStart;
            EndPeriod = document.ReportingPeriodFinish;
            SubmissionInn = document.Inn;
            SubmissionKpp = document.Kpp;
            TaxPayerFullName = document.TaxPayerFullName;
            InspectionCode = document.IfnsCode;
            TerritorialInspectionCode = string.IsNullOrEmpty(document.KodNo) || document.KodNo == document.IfnsCode ? string.Empty : document.KodNo;
        }

        public string FormName { get; }
        public string Knd { get; }
        public string PrizVidDok { get; }
        public DateTime BeginPeriod { get; }
        public DateTime EndPeriod { get; }
        public string SubmissionInn { get; }
        public string SubmissionKpp { get; }
        public string TaxPayerFullName { get; }
        public string InspectionCode { get; }
        public string TerritorialInspectionCode { get; }
    }

    public class Fns534SubmissionDescriptorsFactory : DescriptorsFactory<IFns534SubmissionDC>
    {
        public override DCType DCType => DCType.Fns534Submission;

        protected override IDCViewDescriptor CreateDescriptor(IFns534SubmissionDC dc) => new Fns534SubmissionDCViewDescriptor(dc);
    }
}
