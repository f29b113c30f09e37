using System;
using System.Collections.Generic;
using Kontur.Metrika.Api.Producer.ApiClient.Dto.Events.AppContextModels;

namespace Kontur.Metrika.Api.Producer.ApiClient.Dto.Events
{
	/// <summary>
	/// One event as it is sent to the pipe API.
	/// </summary>
	public class Event
	{
		public Guid Id { get; set; }
		public EventPath Path { get; set; }
		public EventTime Time { get; set; }
		public IReadOnlyDictionary<string, VariableValue> Variables { get; set; }
		public string TraceId { get; set; }
		public Session Session { get; set; }
		public ClientInfo ClientInfo { get; set; }
		public ApplicationContext AppContext { get; set; }
		public Guid? ClientInstanceId { get; set; }
	}

	/// <summary>
	/// Where the event belongs: category and action are required, label and view are optional.
	/// </summary>
	public class EventPath
	{
		public string Category { get; set; }
		public string Action { get; set; }
		public string Label { get; set; }
		public string View { get; set; }
	}

	public class EventTime
	{
		public DateTime ClientTime { get; set; }
		public DateTime? SendFromClientTime { get; set; }
	}
}
