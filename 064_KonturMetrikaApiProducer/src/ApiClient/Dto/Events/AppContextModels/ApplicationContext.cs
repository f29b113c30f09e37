namespace Kontur.Metrika.Api.Producer.ApiClient.Dto.Events.AppContextModels
{
	/// <summary>
	/// The application the events come from; a client sets it once for all its events.
	/// </summary>
	public class ApplicationContext
	{
		public string Name { get; set; }
	}
}
