/*
 * Batch of SIP call statuses, each call id paired with a status.
 */
using JetBrains.Annotations;

namespace TelnoVik.Talk.Telephony.RegistrationService.Domain
{
    public class CallsStatuesResult
    {
        /// <summary>
        /// Starts as an empty array when not set.
        /// </summary>
        public SipCallStatusItem[] Calls { [UsedImplicitly] get; [UsedImplicitly] init; } = [];
    }

    public class SipCallStatusItem
    {
        public string TalkSipCallId { get; init; } = null!;
        public SipCallStatus Status { get; init; }
    }
}
