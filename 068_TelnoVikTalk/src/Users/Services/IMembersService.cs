using System.Collections.Generic;

using TelnoVik.Talk.Users.Domain;

namespace TelnoVik.Talk.Users.Services
{
    /// <summary>
    /// Registry of connected members keyed by session id.
    /// </summary>
    public interface IMembersService<T> where T : IServerMember
    {
        bool HasMembers { get; }
        IReadOnlyDictionary<string, T> GetAll();
        void Register(T member);
        /// <summary>
        /// Returns the removed member, unlike TryRemove, which takes the member and reports
        /// success.
        /// </summary>
        T Remove(string sessionId);
        bool TryRemove(T member);
        void RemoveAll();

        /// <remarks>
        ///     Не работает для KioskMembers и CameraMembers, т.к. поиск выполняется по значению SessionId, а эти member-ы его не имеют
        /// </remarks>
        T Get(string sessionId);
    }
}
