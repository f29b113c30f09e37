namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Discounts
{
    /// <summary>
    /// Same numbers as OrderType in the Bills namespace, but it is a separate type, so convert by
    /// value.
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
}
