/*
 * A batch wrapper carrying several duration-limit events together; it defaults to an empty array.
 */
namespace TelnoVik.Talk.ConferencesHistory.Events
{
    public class ConferenceDurationLimitsMessage
    {
        public ConferenceDurationLimitsEvent[] Events { get; set; } = [];
    }
}
