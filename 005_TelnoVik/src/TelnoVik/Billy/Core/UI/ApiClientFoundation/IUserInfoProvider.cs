/*
 * Supplies user information as a single string through Get.
 */
namespace TelnoVik.Billy.Core.UI.ApiClientFoundation
{
    public interface IUserInfoProvider
    {
        string Get();
    }
}
