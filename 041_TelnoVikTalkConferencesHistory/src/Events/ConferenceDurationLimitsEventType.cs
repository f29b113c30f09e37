/*
 * Duration-limit event kinds: started, expired, and ten minutes before expiry.
 */
namespace TelnoVik.Talk.ConferencesHistory.Events;

public enum ConferenceDurationLimitsEventType
{
    Started,
    Expired,
    ExpireInTenMinutes,
}
