
/*
 * Declares classification queries keyed by gfv. These map a gfv to and from an allforms file name,
 * choose its text encodings, and report its content type and type info. A long set of yes/no tests
 * sorts a gfv into format generations, form families such as Fns, Pfr, Sfr and Fss, warrants,
 * representations and declaration kinds. Further queries cover edit and send permissions and the
 * stopped paths for a properties reader. Some tests have a second overload that takes a Form
 * instead of a gfv.
 */
namespace Kontur.FormsClassification.Trash
{
    public interface IClassificationTrash
    {
        int GetGFV(string allformsFileName);
        string GetFileName(int gfv);
        /// <summary>
        /// Two encodings are exposed per gfv: a general one here and a separate one for its XML
        /// presentment on the next member.
        /// </summary>
        System.Text.Encoding GetEncoding(int gfv);
        System.Text.Encoding GetEncodingForXmlPresentment(int gfv);
        bool IsFSForm(int gfv);
        bool IsMvdForm(int gfv);
        bool IsCznForm(int gfv);
        bool Is2Ndfl(int gfv);
        bool IsSomeWarrant(int gfv);
        bool IsWarrant(int gfv);
        bool IsRepresentationWarrant(int gfv);
        bool IsFormat5(int gfv);
        bool IsFormat4(int gfv);
        bool IsFormat3(int gfv);
        bool IsFormat2(int gfv);
        bool IsCustomsForm(int gfv);
        bool IsFns534Form(int gfv);
        bool IsFns534Form(Form form);
        bool Is0409192(int gfv);
        bool IsBuhStatActualForm(int gfv);
        bool IsStatForm(int gfv);
        bool IsAttachmentWithTwoTitles(int gfv);
        bool IsFNSForm(int gfv);
        bool IsSpirtForm(int gfv);
        bool IsIonForm(int gfv);
        bool IsAlcForm(int gfv);
        bool IsRarForm(int gfv);
        bool IsFstForm(int gfv);
        bool IsPfrForm(int gfv);
        bool IsPfrForm(Form form);
        bool IsSfrForm(int gfv);
        bool IsSfrForm(Form form);
        bool IsApplication(int gfv);
        bool IsApplication(Form form);
        bool IsFssForm(int gfv);
        bool IsRepresentation(int gfv);
        bool IsRepresentation(Form form);
        bool IsRepresentationLikeNormal(int gfv);
        bool IsRepresentationLike_113600(int gfv);
        bool IsRepresentationLike_TaxSecret(int gfv);
        bool IsBuhOtch(int gfv);
        string GetTypeInf(int gfv);
        ContentType GetContentType(int gfv);
        bool IsFormat3InFS(int gfv);
        bool IsRepresentationCrazy(int gfv);
        bool IsRpnForm(int gfv);
        bool IsNds2015Attachment(int gfv);
        bool IsNdsDeclaration(int gfv);
        bool IsNdsReport(int gfv);
        bool IsDemandResponse(int gfv);
        bool IsNotificationBank(int gfv);
        bool IsNotificationBank(Form form);
        bool CanEdit(int gfv);
        bool CanSend(int gfv);
        string[] GetStoppedPathsForPropertiesReader(int gfv);
        /// <summary>
        /// These two also take a prPodp string beside the gfv, so the answer for the same form can
        /// differ with it.
        /// </summary>
        bool FormWithRepresentative(int gfv, string prPodp);
        bool NeedBossName(int gfv, string prPodp);
    }
}
