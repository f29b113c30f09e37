using System;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.KELite.Core.Data
{
    /// <summary>Something that has an INN and a KPP.</summary>
    public interface IInnKppProvider
    {
        string Inn { get; }
        string Kpp { get; }
        InnKpp GetInnKpp();
    }

    /// <summary>A docflow with the pension fund: the organization and the registration number it reports under.</summary>
    public interface IPfrDC : IDC, IPfrSubjectsProvider
    {
        string PfrRegistrationNumber { get; }
    }

    /// <summary>Whether a document's content can be printed.</summary>
    public interface IPrintPossibilityDetector
    {
        bool CanPrint(IDocument document, ContentType contentType);
    }

    /// <summary>
    /// A document prints when it has content and the content is of a kind the printer takes: text, HTML or PDF
    /// (a formalized XML document prints through its text or HTML view, not as it is).
    /// </summary>
    public class PrintPossibilityDetector : IPrintPossibilityDetector
    {
        private static readonly ContentType[] printable =
            {ContentType.Text, ContentType.TextUtf8, ContentType.Flk, ContentType.ArchiveDcFlk, ContentType.Html, ContentType.PDF};

        public bool CanPrint(IDocument document, ContentType contentType) =>
            document != null && document.HasContent() && printable.Contains(contentType);
    }

    /// <summary>An object shown in a tree: its description and its depth.</summary>
    public class DescribedNodeObject
    {
        public DescribedNodeObject(object nodeObject, string description, int level)
        {
            Object = nodeObject;
            Description = description;
            Level = level;
        }

        public object Object { get; }
        public string Description { get; }
        public int Level { get; }

        public override string ToString() => new string(' ', Level * 2) + Description;
    }
}

namespace TelnoVik.LIT.KELite.Core.Data.Subjects.PFR
{
    /// <summary>
    /// Reads the pension fund's explanation of why an organization must register (a text of the service): whether it
    /// says that the organization is blocked, or that it is not registered.
    /// </summary>
    public static class PfrRegistrationReason
    {
        public static bool OrganizationIsBlocked(string whyNeedsRegistration) => Says(whyNeedsRegistration, "заблокирован");

        public static bool OrganizationIsNotRegistered(string whyNeedsRegistration) => Says(whyNeedsRegistration, "не зарегистрирован");

        private static bool Says(string text, string words) =>
            text != null && text.IndexOf(words, StringComparison.OrdinalIgnoreCase) >= 0;
    }
}

namespace TelnoVik.LIT.KELite.Core.Data.Subjects
{
    /// <summary>A docflow with an organization and the authority it reports to.</summary>
    public interface IOrganizationInspectionSubjectsProvider
    {
        IOrganization Organization { get; }
    }
}

namespace TelnoVik.LIT.KELite.Core.Data.Subjects.PFR
{
    /// <summary>A docflow with the pension fund's organization.</summary>
    public interface IPfrSubjectsProvider
    {
        IPFROrganization PfrOrganization { get; }
    }

    /// <summary>The pension-fund requisites sent to the reporting service for an organization.</summary>
    public interface IPfrRequisitesFactory
    {
        Kontur.KELite.Api.Client.V1.Organizations.POCOs.PfrRequisites Create(string upfrCode, string[] regNumbers, TelnoVik.LIT.Cryptography.Certificate chiefCertificate);
    }

    public class PfrRequisitesFactory : IPfrRequisitesFactory
    {
        public Kontur.KELite.Api.Client.V1.Organizations.POCOs.PfrRequisites Create(string upfrCode, string[] regNumbers, TelnoVik.LIT.Cryptography.Certificate chiefCertificate) =>
            new Kontur.KELite.Api.Client.V1.Organizations.POCOs.PfrRequisites
                {
                    UpfrCode = upfrCode,
                    RegNumbers = regNumbers ?? new string[0],
                    ChiefCertificate = chiefCertificate == null ? null : new Kontur.KELite.Api.Client.V1.Common.POCOs.CertificateDto {RawData = chiefCertificate.Serialize()}
                };
    }
}
