/*
 * Caller identity for a SIP call: the number is fixed at init, while the display name can change
 * later.
 */
using JetBrains.Annotations;

namespace TelnoVik.Talk.Telephony.RegistrationService.Domain
{
    public class SipContact
    {
        [UsedImplicitly] public string Number { get; [UsedImplicitly] init; }
        public string DisplayName { get; set; }
    }
}
