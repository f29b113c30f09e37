/*
 * Search criteria by Inn and Kpp; neither is required, and both regex checks pass on empty values,
 * so an empty form is valid. Kpp turns null into empty, and Deconstruct yields both values.
 */
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Abonents
{
    public class InnKppSearchForm : IContainInnKpp
    {
        [RegularExpression(@"^(\d{10})$|^(\d{12})$")]
        public string Inn { get; set; }

        [RegularExpression(@"^\d{9}$")]
        public string Kpp
        {
            get => kpp;
            set => kpp = value ?? string.Empty;
        }

        private string kpp = string.Empty;

        public void Deconstruct(out string inn, out string kpp)
        {
            inn = Inn;
            kpp = this.kpp;
        }
    }
}
