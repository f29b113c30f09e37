/*
 * Enums describing bills: payment state, bill type, order kind and the platform an operation came
 * from. None carries a StringEnumConverter attribute, so under Json.NET defaults they travel as
 * integers and the explicit numbers form the wire contract.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Bills
{
    public enum PaymentState
    {
        UnPaid = 0,
        Withdrawn = 1,
        Paid = 2,
        ConditionallyPaid = 3
    }

    public enum BillType
    {
        Sale = 0,
        Postpay = 1,
        Manual = 2
    }

    /// <summary>
    /// Same names and values as the OrderType enum in the Discounts models, so the two convert by
    /// integer cast.
    /// </summary>
    public enum OrderType
    {
        // Создание
        Create = 1,

        // Плановое Изменение
        Change = 2,

        // Переоформление
        Rebuy = 3,

        /// <summary>
        /// Досрочное удлинение
        /// </summary>
        EarlyProlongation = 4
    }

    /// <summary>
    /// Values run from 0 to 33 with 18 absent; an integer 18 still casts to Platform but matches no
    /// name, and Enum.IsDefined returns false for it.
    /// </summary>
    public enum Platform
    {
        Unknown = 0,
        PartnersKontur = 1,
        BillingHDKontur = 2,
        ProductKOPF = 3,
        ProductBK = 4,
        PortalKontur = 5,
        ClientService = 6,
        BillyService = 7,
        ProductDiadoc = 8,
        ProductOtchetRu = 9,
        ProductFocus = 10,
        ProductKemb = 11,
        ProductCustoms = 12,
        ProductZakupki = 13,
        ProductEdi = 14,
        ProductFms = 15,
        ProductPii = 16,
        PersonalAccount = 17,
        ProductSertum = 19,
        ProductKep = 20,
        ProductRosreestr = 21,
        ProductSmev = 22,
        ProductDopUc = 23,
        ProductKepEgais = 24,
        ProductBay = 25,
        ProductOfd = 26,
        ProductMarket = 27,
        ProductKmService = 28,
        ProductKcr = 29,
        BillApi = 30,
        ProductOnlineCert = 31,
        ProductReestro = 32,
        ProductHotel = 33,
    }
}
