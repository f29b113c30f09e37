using System.Collections.Generic;

namespace Kontur.Metrika.Api.Producer.ApiClient.Dto.Events.Validators
{
	/// <summary>
	/// Yields one message for every rule the event breaks; none for a valid event.
	/// </summary>
	internal class EventValidator
	{
		public IEnumerable<string> Validate(Event @event)
		{
			if (@event == null)
			{
				yield return "event is null";
				yield break;
			}

			if (@event.Path == null)
				yield return "event path is required";
			else
			{
				if (string.IsNullOrWhiteSpace(@event.Path.Category))
					yield return "event category is required";
				if (string.IsNullOrWhiteSpace(@event.Path.Action))
					yield return "event action is required";
			}

			if (@event.Time == null)
				yield return "event time is required";
		}
	}
}
