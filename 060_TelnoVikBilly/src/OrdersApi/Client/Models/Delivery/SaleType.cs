/*
 * Delivery sale kinds, plus reason codes that each carry a Russian description.
 */
using System.ComponentModel;

namespace TelnoVik.Billy.OrdersApi.Client.Models.Delivery
{
    public enum SaleType
    {
        Usual = 1,
        /// <summary>
        /// Takes the next implicit value, 2, because Usual is 1.
        /// </summary>
        Distributed,
    }

    /// <summary>
    /// Members after the first are numbered implicitly, so SellPartnerNotActive is 2 and
    /// HasNotCertificateOrHardware is 6; reordering them changes their numeric values.
    /// </summary>
    public enum SaleTypeReason
    {
        [Description("ОСЦ закрыт, доставлять может любой СЦ в РП")]
        SellPartnerNotFound = 1,

        [Description("ОСЦ закрыт, доставлять может любой СЦ в РП")]
        SellPartnerNotActive,

        [Description("Обслуживающий по счету не участвует в распределенной продаже")]
        SellPartnerNotInDistributedSale,

        [Description("В счете услуга Запись дубликата")]
        HasDuplicateWriting,

        [Description("В счете услуга Ускоренный выпуск")]
        HasAcceleratedRelease,

        [Description("В счете нет товаров для доставки в РП")]
        HasNotCertificateOrHardware,
    }
}
