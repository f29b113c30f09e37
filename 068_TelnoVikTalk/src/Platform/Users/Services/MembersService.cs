/*
 * Keeps a thread-safe, in-memory map of server members keyed by their session id. Registering a
 * session that is already present replaces its member. Removal can be by session id, or only when
 * the exact member is still stored.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Platform.Users.Services
{
	public class MembersService<T> : IMembersService<T> where T : IServerMember
	{
		public IReadOnlyDictionary<string, T> GetAll()
		{
			// Callers get the live dictionary, so they see later registrations and removals.
			return _clients;
		}

		public void Register(T member)
		{
			var key = member.SessionId;
			// Removing first lets a re-registration replace the old member; a concurrent add
			// between these calls still makes TryAdd fail and throw.
			_clients.TryRemove(key, out _);
			if (!_clients.TryAdd(key, member))
				throw new InvalidOperationException("Указанная сессия уже зарегистрирована");
		}

		public bool TryRemove(T member)
		{
			// Removes only if the stored value equals this member, so a newer member under the
			// same session survives.
			return _clients.TryRemove(new KeyValuePair<string, T>(member.SessionId, member));
		}

		public void RemoveAll()
		{
			_clients.Clear();
		}

		public T? Remove(string sessionId)
		{
			return _clients.TryRemove(sessionId, out var result) ? result : default;
		}

		public bool HasMembers => !_clients.IsEmpty;

		public T? Get(string sessionId)
		{
			return _clients.TryGetValue(sessionId, out var result) ? result : default;
		}

		private readonly ConcurrentDictionary<string, T> _clients = new();
	}
}
