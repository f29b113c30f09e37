/*
 * Kind of API an application's token targets; NotSpecified is zero.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Applications.Domain
{
    public enum TargetApiType
    {
        NotSpecified = 0,
        Public = 1,
        Internal = 2
    }
}
