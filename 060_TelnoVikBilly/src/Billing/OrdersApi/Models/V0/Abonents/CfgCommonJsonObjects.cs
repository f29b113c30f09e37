/*
 * Client classification enums with Description display labels, plus an interface exposing
 * read-only Inn and Kpp strings for any type that carries them.
 */
using System.ComponentModel;
using System.Security;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Abonents
{
    /// <summary>
    /// Like ClientType, values start at 1, so a default-initialized field holds 0, which names no
    /// member.
    /// </summary>
    public enum OrganizationKppType
    {
        [Description("Головная организация/обычная организация")]
        Head = 1,

        [Description("Организация-крупнейший налогоплательщик")]
        LargestTaxpayer = 2,

        [Description("Филиал организации либо любой другой тип кпп")]
        BranchOrOther = 3
    }

    public enum ClientType
    {
        [Description("Юридическое лицо")]
        LegalEntity = 1,

        [Description("Индивидуальный предприниматель")]
        IndividualBusinessman = 2,

        [Description("Физическое лицо")]
        PhysicalPerson = 3
    }

    public interface IContainInnKpp
    {
        string Inn { get; }
        string Kpp { get; }
    }
}
