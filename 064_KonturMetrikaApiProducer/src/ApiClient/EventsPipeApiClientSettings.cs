/*
 * Options whose LogEventsBeforeSend flag turns on logging of serialized content.
 */
namespace Kontur.Metrika.Api.Producer.ApiClient
{
	public class EventsPipeApiClientSettings
	{
		public bool LogEventsBeforeSend { get; set; }
	}
}
