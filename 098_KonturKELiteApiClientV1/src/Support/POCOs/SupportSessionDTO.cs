/*
 * Request body for opening a support session, with version, account details, an accounts-info
 * string and zipped log bytes, plus the response carrying a widget link.
 */
using System;

namespace Kontur.KELite.Api.Client.V1.Support.POCOs
{
	public class SupportSessionCreationDTO
	{
		public string KeLiteVersion { get; set; }
		public AccountInfoDTO AccountInfo { get; set; }
		public string AccountsInfo { get; set; }
		public byte[] ZippedLogs { get; set; }
	}

	public class AccountInfoDTO
	{
		public string Inn { get; set; }
		public string Kpp { get; set; }
		public string OrgName { get; set; }
	}

	public class SupportSessionDTO
	{
		public Uri WidgetLink { get; set; }
	}
}
