/*
 * Output formats for a mobile number. ForDealer is 0, the default.
 */
namespace TelnoVik.Talk.Common
{
    public enum MobileNumberFormat
    {
        ForDealer,
        International,
        Normalized,
    }
}
