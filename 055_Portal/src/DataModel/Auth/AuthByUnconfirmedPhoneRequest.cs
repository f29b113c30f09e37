using JetBrains.Annotations;
using Newtonsoft.Json;
using Portal.DataModel.RequestBuilding;
using System;

namespace Portal.DataModel.Auth
{
	/// <summary>
	/// Запрос на аутентификацию по телефону
	/// </summary>
	public class AuthByUnconfirmedPhoneRequest
	{
		/// <summary>
		/// Телефон
		/// </summary>
		[CanBeNull]
		public string Phone { get; set; }

		/// <summary>
		/// Ид пользователя
		/// </summary>
		public Guid UserId { get; set; }

		/// <summary>
		/// Шаблон
		/// </summary>
		[CanBeNull]
		public string Template { get; set; }

		/// <summary>
		/// Ip
		/// </summary>
		[CanBeNull]
		[JsonIgnoreIfNull]
		public string IpAddress { get; set; }
	}
}
