using JetBrains.Annotations;
using Newtonsoft.Json;
using Portal.Common;

namespace Portal.DataModel.Auth
{
	/// <summary>
	/// Запрос на установку пароля
	/// </summary>
	public class SetPasswordRequest
	{
		/// <summary>
		/// Новый пароль
		/// </summary>
		[CanBeNull, JsonProperty(PropertyName = "password", Required = Required.Always)]
		public string Password { get; set; }

		/// <summary>
		/// Старый пароль (проверка перед установкой нового)
		/// </summary>
		[CanBeNull, JsonProperty("oldPassword")]
		public string OldPassword { get; set; }
	}
}
