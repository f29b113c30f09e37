/*
 * Describes the sending client as a fixed name plus the informational version of the assembly that
 * holds MetrikaPipeClient, with two shared instances built once when the type is initialized.
 */
using System;
using System.Reflection;

namespace Kontur.Metrika.Api.Producer.ApiClient.Dto.Events
{
	[Serializable]
	public class ClientInfo
	{
		public string ClientName { get; private set; }
		public string ClientVersion { get; private set; }
		
		private static ClientInfo Create(string clientName)
		{
			// If the assembly has no informational version attribute, ClientVersion stays null
			// instead of failing.
			var attribute = typeof(MetrikaPipeClient).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>();
			return new ClientInfo()
			{
				ClientName = clientName,
				ClientVersion = attribute?.InformationalVersion,
			};
		}

		public static ClientInfo SyncClient { get; } = Create("MetrikaPipeSyncClient");

		public static ClientInfo AsyncClient { get; } = Create("MetrikaPipeAsyncClient");
	}
}
