/*
 * Version reply whose ToString returns the commit hash, which is null when unset.
 */
using Newtonsoft.Json;

namespace Portal.Common
{
	public class VersionResponse
	{
		[JsonProperty(PropertyName = "CommitHash")]
		public string CommitHash { get; set; }

		public override string ToString()
		{
			return CommitHash;
		}
	}
}
