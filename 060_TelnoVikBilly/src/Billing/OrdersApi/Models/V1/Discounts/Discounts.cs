namespace TelnoVik.Billy.Billing.OrdersApi.Models.V1.Discounts
{
    /// <summary>
    /// Same numbers as DiscountApplyMethod in Carts, from 1 to 2.
    /// </summary>
    public enum DiscountMethod
    {
        /// <summary>
        /// Автоматическое
        /// </summary>
        Auto = 1,

        /// <summary>
        /// Ручное
        /// </summary>
        Manual = 2
    }

    /// <summary>
    /// Unknown is 0, the value of an unset type. Members 1 to 6 each name their discount object in
    /// the summary, and 7 names none.
    /// </summary>
    public enum DiscountType
    {
        /// <summary>
        /// Неизвестно
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// На счет (DiscountOnBillApiObject)
        /// </summary>
        Bill = 1,

        /// <summary>
        /// Специальное предложение (DiscountOnSpecialOfferApiObject)
        /// </summary>
        SpecialOffer = 2,

        /// <summary>
        /// Деление (DiscountOnPartitionApiObject)
        /// </summary>
        Partition = 3,

        /// <summary>
        /// На позицию (DiscountOnPositionApiObject)
        /// </summary>
        Positional = 4,

        /// <summary>
        /// За набор товаров (DiscountOnTariffBundleApiObject)
        /// </summary>
        TariffBundle = 5,

        /// <summary>
        /// Оптовая (DiscountOnWholesaleApiObject)
        /// </summary>
        Wholesale = 6,

        /// <summary>
        /// Бонус
        /// </summary>
        KonturBonus = 7
    }

    /// <summary>
    /// Percent is 0, so an unset unit reads as a percentage.
    /// </summary>
    public enum UnitType
    {
        /// <summary>
        /// В процентах
        /// </summary>
        Percent = 0,

        /// <summary>
        /// В рублях
        /// </summary>
        Ruble = 1
    }
}
