/*
 * Describes a connected member by session id, user and location data.
 */
namespace TelnoVik.Talk.Platform.Users.Domain
{
    public interface IServerMember
    {
        string SessionId { get; }

        UserInfo User { get; }

        UserGeoInfo GeoInfo { get; }
    }
}
