/*
 * One page of events; NextOffset and Events must both be present in the JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Portal.Common
{
	public class EventsResponse<TEvent>
	{
		[JsonProperty(Required = Required.Always)]
		public long NextOffset { get; set; }

		[JsonProperty(Required = Required.Always)]
		public IList<TEvent> Events { get; set; }
	}
}
