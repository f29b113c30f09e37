/*
 * Runtime statistics of the service. Each JsonProperty pins the PascalCase name, so the CamelCase
 * resolver keeps StartDate rather than writing startDate; all four values are required in the
 * JSON.
 */
using Kontur.ThreadManagment;
using Newtonsoft.Json;

namespace Portal.Common
{
	public class ServiceStatistics
	{
		[JsonProperty(Required = Required.Always, PropertyName = "StartDate")]
		public string StartDate { get; set; }
		
		[JsonProperty(Required = Required.Always, PropertyName = "Uptime")]
		public string Uptime { get; set; }
		
		[JsonProperty(Required = Required.Always, PropertyName = "UptimeSeconds")]
		public string UptimeSeconds { get; set; }
		
		[JsonProperty(Required = Required.Always, PropertyName = "ThreadPool")]
		public ThreadPoolState ThreadPool { get; set; }
	}
}
