/*
 * Contract for building a DlpUser from WebSocket or platform user info, giving null when the user
 * is not found.
 */
using System.Threading.Tasks;
using TelnoVik.Talk.Dlp.Common.Models;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.WebSockets;

namespace TelnoVik.Talk.Dlp.EventsProducers;

public interface IDlpUsersService
{
    Task<DlpUser?> GetDlpUser(WsUserInfo userInfo);
    Task<DlpUser?> GetDlpUser(UserInfo userInfo);
}
