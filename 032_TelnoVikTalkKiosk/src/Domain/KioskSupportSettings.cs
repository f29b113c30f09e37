/*
 * Support-request flag and description for kiosks. Calling the constructor with no arguments
 * yields false for the flag rather than null, and null for the description.
 */
namespace TelnoVik.Talk.Kiosk.Domain
{
    public class KioskSupportSettings
    {
        public KioskSupportSettings(bool? supportRequestEnabled = false, string description = null)
        {
            SupportRequestEnabled = supportRequestEnabled;
            Description = description;
        }

        public bool? SupportRequestEnabled { get; init; }
        public string Description { get; init; }
    }
}
