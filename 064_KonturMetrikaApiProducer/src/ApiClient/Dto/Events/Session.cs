using System;

namespace Kontur.Metrika.Api.Producer.ApiClient.Dto.Events
{
	/// <summary>
	/// The sessions an event was made in; every part is optional.
	/// </summary>
	public class Session
	{
		public KESession KeSession { get; set; }
		public Guid? CustomSessionId { get; set; }
		public NormativeSession NormativeSession { get; set; }
		public PortalSession PortalSession { get; set; }
		public KonturPassportSession KonturPassportSession { get; set; }
		public EDISession EdiSession { get; set; }
	}

	public class KESession
	{
		public Guid AbonId { get; set; }
		public Guid? OrgId { get; set; }
		public Guid UserId { get; set; }
	}

	public class PortalSession
	{
		public string AuthSid { get; set; }
		public string Sid { get; set; }
		public Guid PortalUserId { get; set; }
	}

	/// <summary>
	/// Passed through as the caller builds it.
	/// </summary>
	public class NormativeSession
	{
	}

	public class KonturPassportSession
	{
		public string Login { get; set; }
		public string Sid { get; set; }
	}
}
