/*
 * Keeps a thread-safe registry of server members keyed by session id, all stored in one
 * ConcurrentDictionary that every method reads or changes. Register replaces any member already
 * held under the same session; Get and Remove return default when the session is absent. TryRemove
 * drops an entry only while the stored member still matches the one passed in.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

using TelnoVik.Talk.Users.Domain;

namespace TelnoVik.Talk.Users.Services
{
    public class MembersService<T> : IMembersService<T>
        where T : IServerMember
    {
        public IReadOnlyDictionary<string, T> GetAll()
        {
            return _clients;
        }

        public void Register(T member)
        {
            var sessionId = member.SessionId;
            // Removing first lets a re-registered session replace its old member, so TryAdd fails
            // only if another thread adds the same session between these two calls.
            _clients.TryRemove(sessionId, out _);
            if (!_clients.TryAdd(sessionId, member))
                throw new InvalidOperationException("Указанная сессия уже зарегистрирована");
        }

        public bool TryRemove(T member)
        {
            // The key-value overload removes the entry only when both the session id and the
            // stored member match.
            return _clients.TryRemove(new KeyValuePair<string, T>(member.SessionId, member));
        }

        public void RemoveAll()
        {
            _clients.Clear();
        }

        public T Remove(string sessionId)
        {
            if (!_clients.TryRemove(sessionId, out var member))
                return default;

            return member;
        }

        public bool HasMembers => !_clients.IsEmpty;

        public T Get(string sessionId)
        {
            if (!_clients.TryGetValue(sessionId, out var member))
                return default;

            return member;
        }

        private readonly ConcurrentDictionary<string, T> _clients = new ConcurrentDictionary<string, T>();
    }
}
