namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Carts
{
    /// <summary>
    /// No explicit values: Templated is 0 and the rest follow declaration order, so inserting a
    /// member renumbers everything after it.
    /// </summary>
    public enum CartType
    {
        /// <summary>
        /// Обычный клиентский шаблон без промо
        /// </summary>
        Templated,

        /// <summary>
        /// Кастомный клиентский шаблон
        /// </summary>
        Custom,

        /// <summary>
        /// Промо шаблон
        /// </summary>
        Promo,

        /// <summary>
        /// Постоплатный шаблон
        /// </summary>
        Postpay
    }

    /// <summary>
    /// Starts at 1, so zero is not a defined method.
    /// </summary>
    public enum DiscountApplyMethod
    {
        // Автоматическое
        Auto = 1,

        // Ручное
        Manual = 2
    }
}
