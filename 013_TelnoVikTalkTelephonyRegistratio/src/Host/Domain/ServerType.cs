/*
 * Deployment kind of a SIP server, numbered from 1: Cloud or OnPrem.
 */
namespace TelnoVik.Talk.Telephony.RegistrationService.Host.Domain
{
    public enum ServerType
    {
        Cloud = 1,
        OnPrem = 2
    }
}
