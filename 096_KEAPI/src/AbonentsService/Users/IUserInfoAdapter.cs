/*
 * Contract with one method, FromTransport, that takes and returns a UserInfo.
 */
namespace KE.API.AbonentsService.Users
{
    public interface IUserInfoAdapter
    {
        UserInfo FromTransport(UserInfo userInfo);
    }
}
