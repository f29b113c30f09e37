// TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns: what the windows ask of a tax report's docflow: whether it is
// a VAT return of the 2015 format or later (checked with a notice of its own), and whose organization it is.
using System;
using TelnoVik.LIT.KELite.Core.Data.Subjects;

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns
{
    public interface IFnsReportTypeDetector
    {
        /// <summary>True for a VAT return (KND 1151001) for a period from 2015 on, whose format holds the books of purchases and sales.</summary>
        bool IsNds2015_OrHigher(IFnsReportDC dc);
    }

    public class FnsReportTypeDetector : IFnsReportTypeDetector
    {
        private const string ndsDeclarationKnd = "1151001";
        private static readonly DateTime nds2015FormatStart = new DateTime(2015, 1, 1);

        public bool IsNds2015_OrHigher(IFnsReportDC dc)
        {
            if (dc == null) throw new ArgumentNullException(nameof(dc));
            var report = dc.GetReport();
            return report.Knd == ndsDeclarationKnd && report.PeriodOtchStart >= nds2015FormatStart;
        }
    }

    /// <summary>The organization a docflow is of.</summary>
    public interface IDCOrganizationProvider
    {
        /// <summary>Null when the docflow has no organization yet.</summary>
        IOrganization GetOrganization(IDC dc);
    }

    public class DCOrganizationProvider : IDCOrganizationProvider
    {
        public IOrganization GetOrganization(IDC dc) => (dc ?? throw new ArgumentNullException(nameof(dc))).Organization;
    }
}
