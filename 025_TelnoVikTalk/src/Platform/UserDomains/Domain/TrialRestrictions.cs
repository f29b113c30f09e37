/*
 * Three per-product flags; when one is true, that product's trial is disabled.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class TrialRestrictions
    {
        public bool StreamTrialDisabled { get; set; }

        public bool VcsTrialDisabled { get; set; }

        public bool MessengerTrialDisabled { get; set; }
    }
}
