/*
 * Two settable flags, StreamTrialDisabled and VcsTrialDisabled, with no logic. Both default to
 * false.
 */
namespace TelnoVik.Talk.UserDomains.Domain;

public class TrialRestrictions
{
    public bool StreamTrialDisabled { get; set; }
    public bool VcsTrialDisabled { get; set; }
}
