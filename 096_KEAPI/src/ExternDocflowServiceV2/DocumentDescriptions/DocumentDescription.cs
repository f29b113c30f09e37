/*
 * Empty base for per-document descriptions; the PFR and SFR report subclasses add the fields.
 */
namespace KE.API.ExternDocflowServiceV2.DocumentDescriptions
{
    public class DocumentDescription
    {
    }
}
