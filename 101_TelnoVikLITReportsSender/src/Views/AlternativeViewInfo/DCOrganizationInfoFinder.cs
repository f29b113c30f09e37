using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.ReportsSender.Views.AlternativeViewInfo
{
    /// <summary>The organization of a docflow as the messages about it name it.</summary>
    public interface IDCOrganizationInfoFinder
    {
        /// <summary>The organization's name and INN-KPP; null when the docflow has no organization.</summary>
        [CanBeNull]
        DCOrganizationIdInfo GetOrganizationIdInfo([NotNull] IDC dc);
    }

    public class DCOrganizationInfoFinder : IDCOrganizationInfoFinder
    {
        public DCOrganizationIdInfo GetOrganizationIdInfo(IDC dc)
        {
            var organization = dc.Organization;
            return organization == null ? null : new DCOrganizationIdInfo(organization.Title, organization.GetInnKpp().ToString());
        }
    }

    public class DCOrganizationIdInfo
    {
        public DCOrganizationIdInfo(string title, string innKpp)
        {
            Title = title;
            InnKpp = innKpp;
        }

        public string Title { get; }
        public string InnKpp { get; }

        /// <summary>"организации «Ромашка» (ИНН-КПП 7701234567-770101001)", or the part of it that is known.</summary>
        public override string ToString()
        {
            var title = string.IsNullOrEmpty(Title) ? string.Empty : "«" + Title + "»";
            var innKpp = string.IsNullOrEmpty(InnKpp) ? string.Empty : "(ИНН-КПП " + InnKpp + ")";
            var name = (title + " " + innKpp).Trim();
            return name.Length == 0 ? string.Empty : "организации " + name;
        }
    }
}
