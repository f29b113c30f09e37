/*
 * Four ContactCapability combinations keyed by PFR and active state. Each active set is its
 * inactive one plus Enabled; the non-PFR sets are built from NewsLetter, Letter and Ion, while the
 * PFR ones start from None.
 */
namespace KE.API.Contacts.Model
{
    public static class PossibleContactCapabilities
    {
        public static readonly ContactCapability PfrAndInactive = ContactCapability.None;
        public static readonly ContactCapability PfrAndActive = PfrAndInactive | ContactCapability.Enabled;
        public static readonly ContactCapability NoPfrAndInactive = ContactCapability.NewsLetter | ContactCapability.Letter | ContactCapability.Ion;
        public static readonly ContactCapability NoPfrAndActive = NoPfrAndInactive | ContactCapability.Enabled;
    }
}
