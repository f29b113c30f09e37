/*
 * Carries the name, client type, Inn and Kpp used to create an abonent, each checked by data
 * annotations, and Deconstruct hands all four back to callers in that order.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Abonents
{
    public class AbonentCreateForm : IContainInnKpp
    {
		[Required(AllowEmptyStrings = false)]
		[StringLength(255)]
		public string Name { get; set; }

		[Required]
		[JsonRequired]
		[EnumDataType(typeof(ClientType), ErrorMessage = "Значение вне диапазона доступных значений")]
		public ClientType ClientType { get; set; }

        [Required]
        [RegularExpression(@"^(\d{10})$|^(\d{12})$")]
        public string Inn { get; set; }

        /// <summary>
        /// The regex check skips empty strings, so the empty Kpp left by a null or absent value
        /// passes, while any non-empty value must be exactly nine digits.
        /// </summary>
        [RegularExpression(@"^\d{9}$")]
		public string Kpp
		{
			get => kpp;
            // A null assignment is stored as an empty string, so Kpp never returns null.
            set => kpp = value ?? string.Empty;
		}

        private string kpp = string.Empty;

        public void Deconstruct(out string inn, out string kpp, out string name, out ClientType clientType)
        {
            inn = Inn;
            kpp = this.kpp;
            name = Name;
            clientType = ClientType;
        }
    }
}
