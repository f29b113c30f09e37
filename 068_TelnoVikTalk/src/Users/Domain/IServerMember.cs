using JetBrains.Annotations;

namespace TelnoVik.Talk.Users.Domain
{
    /// <summary>
    /// A connected session member.
    /// </summary>
    [PublicAPI]
    public interface IServerMember
    {
        /// <summary>
        /// Members are looked up by this value, so members without it cannot be found by Get.
        /// </summary>
        string SessionId { get; }

        /// <summary>
        ///     Информации о текущем пользователе, с точки зрения фронта
        /// </summary>
        UserInfo User { get; }

        /// <summary>
        ///     Геоинформация о клиентском устройстве
        /// </summary>
        UserGeoInfo GeoInfo { get; }
    }
}
