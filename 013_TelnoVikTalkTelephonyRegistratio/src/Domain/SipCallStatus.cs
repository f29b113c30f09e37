/*
 * Lifecycle states of a SIP call; Unknown is zero, so it is the default for an unset value.
 */
namespace TelnoVik.Talk.Telephony.RegistrationService.Domain
{
    public enum SipCallStatus
    {
        Unknown = 0,
        Caller = 1,
        Calling = 2,
        Called = 3,
        Answered = 4,
        Rejected = 5,
        Cancelled = 6,
        Missed = 7,
        DoNotDisturb = 8,
        Error = 9,
        CanceledByCaller = 10,
        CanceledByPlatform = 11
    }
}
