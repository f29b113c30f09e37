namespace Kontur.Metrika.Api.Producer.ApiClient.Dto.Events
{
	/// <summary>
	/// Сессия ЭДО
	/// </summary>
	public class EDISession
	{
		/// <summary>
		/// Логин пользователя в ЭДО
		/// </summary>
		public string Login { get; set; }
        
		/// <summary>
		/// Глобальный номер GLN
		/// </summary>
		public string GLN{ get; set; }
	}
}
