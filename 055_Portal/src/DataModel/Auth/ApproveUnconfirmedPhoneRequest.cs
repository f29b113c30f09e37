using JetBrains.Annotations;
using Newtonsoft.Json;
using Portal.DataModel.RequestBuilding;

namespace Portal.DataModel.Auth
{
	/// <summary>
	/// Запрос на подтверждения телефона неавторизованным пользователем
	/// </summary>
	public class ApproveUnconfirmedPhoneRequest
	{
		/// <summary>
		/// Телефон
		/// </summary>
		[CanBeNull]
		public string Phone { get; set; }

		/// <summary>
		/// Код
		/// </summary>
		[CanBeNull]
		public string Code { get; set; }

		/// <summary>
		/// Ip
		/// </summary>
		[CanBeNull]
		[JsonIgnoreIfNull]
		public string IpAddress { get; set; }
	}
}
