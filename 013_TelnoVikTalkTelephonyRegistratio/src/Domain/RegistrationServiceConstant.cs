/*
 * Holds the route prefix shared by the telephony API endpoints.
 */
namespace TelnoVik.Talk.Telephony.RegistrationService.Domain
{
    public static class RegistrationServiceConstant
    {
        public const string BaseRoute = "api/telephony/";
    }
}
