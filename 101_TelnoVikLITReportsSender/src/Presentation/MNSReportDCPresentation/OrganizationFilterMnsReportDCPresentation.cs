/*
 * Groups FNS report circulations by organization. It casts each descriptor to
 * IFnsReportDCViewDescriptor and uses the report's INN and KPP, joined with "-", as the grouping
 * key. The same joined pair, followed by the organization title in brackets, is shown as the group
 * title.
 */
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.FnsReport;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.ReportsSender.Presentation.MNSReportDCPresentation
{
    internal class OrganizationFilterMnsReportDCPresentation : OrganizationFilterDCPresentation
    {
        [NotNull]
        public override string GetOrganizationKey([NotNull] IDCViewDescriptor dc)
        {
            // The direct cast throws when a descriptor of another type is passed in.
            var mnsReport = (IFnsReportDCViewDescriptor)dc;
            return TextHelper.Join("-", mnsReport.ReportInn, mnsReport.ReportKpp);
        }

        [NotNull]
        public override string GetOrganizationTitle([NotNull] IDCViewDescriptor dc)
        {
            var mnsReport = (IFnsReportDCViewDescriptor)dc;
            var innKpp = TextHelper.Join("-", mnsReport.ReportInn, mnsReport.ReportKpp);
            // The title is empty unless both the joined INN/KPP and the organization title are
            // non-empty. For example, INN "123", KPP "456" and title "X" would give "123-456 (X)",
            // assuming Join places the separator between the parts.
            if (string.IsNullOrEmpty(innKpp) || string.IsNullOrEmpty(dc.OrganizationTitle)) return string.Empty;
            return innKpp + " (" + dc.OrganizationTitle + ")";
        }

        public override bool HolderTitleCanbeUpdated(IDCViewDescriptor dc)
        {
            // A holder title may be updated only when the descriptor carries a non-empty
            // OrganizationId.
            return !string.IsNullOrEmpty(dc.OrganizationId);
        }
    }
}
