/*
 * Builds an Event for a given path through an immutable fluent chain. Each setter returns a new
 * builder carrying the path, variables, trace id, session and client time, or returns the same
 * builder when its input is rejected. Variables are stored as text tagged with a type: int,
 * decimal and double use invariant culture, Guids are tagged Uuid, byte arrays become Base64, and
 * arrays or arbitrary objects become JSON tokens. Session setters build a new Session from members
 * of the current one plus their own new part. Build stamps a fresh id and either the custom client
 * time or the local current time.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Immutable;
using Kontur.Metrika.Api.Producer.ApiClient.Dto.Events;

namespace Kontur.Metrika.Api.Producer.Builder
{
	public class WithPathEventBuilder
	{
		private readonly EventPath eventPath;
		private readonly ImmutableDictionary<string, VariableValue> variables;
		private readonly string traceId;
		private readonly Session session;
		private readonly DateTime? customClientTime;

		internal WithPathEventBuilder(EventPath eventPath)
		{
			this.eventPath = eventPath;
			variables = ImmutableDictionary<string, VariableValue>.Empty;
			// Starts from an empty Session so the session setters can read its members without
			// null checks.
			session = new Session();
		}

		private WithPathEventBuilder(EventPath eventPath,
			ImmutableDictionary<string, VariableValue> variables,
			string traceId,
			Session session,
			DateTime? customClientTime = null)
		{
			this.eventPath = eventPath;
			this.variables = variables;
			this.traceId = traceId;
			this.session = session;
			this.customClientTime = customClientTime;
		}

		public WithPathEventBuilder SetVariable(string key, string value)
		{
			// Null, empty or whitespace strings are dropped and the builder is returned unchanged.
			if (string.IsNullOrWhiteSpace(value))
				return this;
			return SetVariable(key, new VariableValue { Value = value, Type = VariableType.String });
		}

		public WithPathEventBuilder SetVariable(string key, int value)
		{
			return SetVariable(key, new VariableValue { Value = value.ToString(System.Globalization.CultureInfo.InvariantCulture), Type = VariableType.Number });
		}

		public WithPathEventBuilder SetVariable(string key, decimal value)
		{
			// Invariant culture keeps '.' as the decimal separator whatever the current culture,
			// so 2.5m is stored as "2.5", not "2,5".
			return SetVariable(key, new VariableValue { Value = value.ToString(System.Globalization.CultureInfo.InvariantCulture), Type = VariableType.Number });
		}

		public WithPathEventBuilder SetVariable(string key, double value)
		{
			return SetVariable(key, new VariableValue { Value = value.ToString(System.Globalization.CultureInfo.InvariantCulture), Type = VariableType.Number });
		}

		public WithPathEventBuilder SetVariable(string key, ulong value)
		{
			return SetVariable(key, new VariableValue { Value = value.ToString(), Type = VariableType.Number });
		}

		public WithPathEventBuilder SetVariable(string key, Guid value)
		{
			return SetVariable(key, new VariableValue { Value = value.ToString(), Type = VariableType.Uuid });
		}

		public WithPathEventBuilder SetVariable(string key, byte[] value)
		{
			// A null or empty array adds nothing; otherwise bytes {1,2,3} are stored as "AQID".
			if (value == null || value.Length == 0)
				return this;
			return SetVariable(key, new VariableValue { Value = Convert.ToBase64String(value), Type = VariableType.Base64 });
		}

		/// <summary>
		/// Arrays go through SetVariableAsJson, so a null array is ignored and {1,2} is stored as
		/// the JSON array [1,2].
		/// </summary>
		public WithPathEventBuilder SetVariable(string key, int[] value)
		{
			return SetVariableAsJson(key, value);
		}

		public WithPathEventBuilder SetVariable(string key, double[] value)
		{
			return SetVariableAsJson(key, value);
		}

		public WithPathEventBuilder SetVariable(string key, decimal[] value)
		{
			return SetVariableAsJson(key, value);
		}

		public WithPathEventBuilder SetVariable(string key, ulong[] value)
		{
			return SetVariableAsJson(key, value);
		}

		public WithPathEventBuilder SetVariable(string key, string[] value)
		{
			return SetVariableAsJson(key, value);
		}

		public WithPathEventBuilder SetVariable(string key, Guid[] value)
		{
			return SetVariableAsJson(key, value);
		}
			

		public WithPathEventBuilder SetVariableAsJson(string key, object value)
		{
			// Null values are skipped; anything else is serialized by Json.NET into a JToken.
			if (value == null)
				return this;
			return SetVariable(key, new VariableValue { Value = JToken.FromObject(value), Type = VariableType.Json });
		}

		public WithPathEventBuilder SetTraceId(string traceId)
		{
			// A blank trace id keeps any previously set one instead of clearing it.
			if (string.IsNullOrWhiteSpace(traceId))
				return this;
			return new WithPathEventBuilder(eventPath, variables, traceId, session, customClientTime);
		}

		private WithPathEventBuilder SetVariable(string key, VariableValue value)
		{
			// Blank keys are ignored. ImmutableDictionary.Add throws ArgumentException when the
			// key already exists with a different value, while repeating the same key and value
			// leaves the dictionary unchanged.
			if (string.IsNullOrWhiteSpace(key))
				return this;
			return new WithPathEventBuilder(eventPath, variables.Add(key, value), traceId, session, customClientTime);
		}

		public WithPathEventBuilder SetKeSession(Guid abonId, Guid? orgId, Guid userId)
		{
			// No argument is checked here, unlike the string-based session setters; orgId may be
			// null.
			return new WithPathEventBuilder(
				eventPath,
				variables,
				traceId,
				new Session()
				{
					KeSession = new KESession()
					{
						AbonId = abonId,
						OrgId = orgId,
						UserId = userId
					},
					CustomSessionId = session.CustomSessionId,
					NormativeSession = session.NormativeSession,
					PortalSession = session.PortalSession,
					KonturPassportSession = session.KonturPassportSession,
				},
				customClientTime);
		}

		public WithPathEventBuilder SetPortalSession(string authSid, string sid, Guid portalUserId)
		{
			return new WithPathEventBuilder(
				eventPath,
				variables,
				traceId,
				new Session()
				{
					KeSession = session.KeSession,
					CustomSessionId = session.CustomSessionId,
					NormativeSession = session.NormativeSession,
					PortalSession = new PortalSession()
					{
						AuthSid = authSid,
						Sid = sid,
						PortalUserId = portalUserId
					},
					KonturPassportSession = session.KonturPassportSession,
				},
				customClientTime);
		}

		public WithPathEventBuilder SetNormativeSession(NormativeSession normativeSession)
		{
			return new WithPathEventBuilder(
				eventPath,
				variables,
				traceId,
				new Session()
				{
					KeSession = session.KeSession,
					CustomSessionId = session.CustomSessionId,
					NormativeSession = normativeSession,
					PortalSession = session.PortalSession,
					KonturPassportSession = session.KonturPassportSession,
				},
				customClientTime);
		}
		
		/// <summary>
		/// This always creates a new builder, even for Guid.Empty.
		/// </summary>
		public WithPathEventBuilder SetCustomSession(Guid customSession)
		{
			return new WithPathEventBuilder(
				eventPath,
				variables,
				traceId,
				new Session()
				{
					KeSession = session.KeSession,
					CustomSessionId = customSession,
					NormativeSession = session.NormativeSession,
					PortalSession = session.PortalSession,
					KonturPassportSession = session.KonturPassportSession
				},
				customClientTime);
		}

		public WithPathEventBuilder SetKonturPassportSession(string login, string sid)
		{
			// Login and sid must both be non-blank, otherwise the builder is returned unchanged;
			// SetEdiSession applies the same rule to login and GLN.
			if (string.IsNullOrWhiteSpace(login) || string.IsNullOrWhiteSpace(sid))
				return this;
			return new WithPathEventBuilder(
				eventPath,
				variables,
				traceId,
				new Session()
				{
					KeSession = session.KeSession,
					CustomSessionId = session.CustomSessionId,
					NormativeSession = session.NormativeSession,
					PortalSession = session.PortalSession,
					KonturPassportSession = new KonturPassportSession()
					{
						Login = login,
						Sid = sid
					},
				},
				customClientTime);
		}

		public WithPathEventBuilder SetEdiSession(string login, string gln)
		{
			if (string.IsNullOrWhiteSpace(login) || string.IsNullOrWhiteSpace(gln))
				return this;
			return new WithPathEventBuilder(
				eventPath,
				variables,
				traceId,
				new Session()
				{
					KeSession = session.KeSession,
					CustomSessionId = session.CustomSessionId,
					NormativeSession = session.NormativeSession,
					PortalSession = session.PortalSession,
					EdiSession = new EDISession() { Login = login, GLN = gln },
				},
				customClientTime);
		}

		/// <summary>
		/// The given time is kept as is, with its DateTimeKind; without this call Build falls back
		/// to the local DateTime.Now.
		/// </summary>
		public WithPathEventBuilder SetCustomClientTime(DateTime clientTime)
		{
			return new WithPathEventBuilder(
				eventPath,
				variables,
				traceId,
				session,
				clientTime);
		}

		/// <summary>
		/// Each call creates a new Guid and, without a custom time, reads the clock again, so
		/// building twice from one builder gives two distinct events that share the same variables
		/// and session instances.
		/// </summary>
		public Event Build()
		{
			return new Event
			{
				Id = Guid.NewGuid(),
				Path = eventPath,
				Time = new EventTime { ClientTime = customClientTime ?? DateTime.Now },
				Variables = variables,
				TraceId = traceId,
				Session = session
			};
		}
	}
}
