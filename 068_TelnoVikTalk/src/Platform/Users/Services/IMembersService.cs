/*
 * Tracks server members keyed by session id: register, look up, list, and remove one or all, with
 * TryRemove reporting whether it removed the member.
 */
using System.Collections.Generic;

using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Platform.Users.Services
{
    public interface IMembersService<T>
        where T : IServerMember
    {
        bool HasMembers { get; }

        IReadOnlyDictionary<string, T> GetAll();

        void Register(T member);

        T Remove(string sessionId);

        bool TryRemove(T member);

        void RemoveAll();

        T Get(string sessionId);
    }
}
