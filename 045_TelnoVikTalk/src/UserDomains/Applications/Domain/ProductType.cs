/*
 * Product categories, with Common as the zero default value.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Applications.Domain
{
    public enum ProductType
    {
        Common = 0,
        Talk = 1,
        Stream = 2,
        Messenger = 3
    }
}
