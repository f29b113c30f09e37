/*
 * Fields common to every event; Offset and Type are both required in the JSON.
 */
using Newtonsoft.Json;

namespace Portal.Common
{
	public abstract class EventBase
	{
		[JsonProperty(Required = Required.Always)]
		public long Offset { get; set; }
		
		[JsonProperty(Required = Required.Always)]
		public EventType Type { get; set; }
	}
}
