/*
 * Invitation email kinds, each mapped elsewhere to a metric parameter and template.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public enum InvitationEmailType
    {
        CustomSso,
        Enter,
        Register
    }
}
