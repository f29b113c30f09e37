namespace TelnoVik.Billy.Billing.OrdersApi.Models.V1.Orders
{
    /// <summary>
    /// Unknown is 0, so an unset reason reads as an unknown error. Members 1 to 4 are specific
    /// causes.
    /// </summary>
    public enum ProductUnavailableReasonType
    {
        /// <summary>
        /// Неизвестная ошибка
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Не совместим с товаром в заказе
        /// </summary>
        NotCompatibleWithExistingProductInOrder = 1,

        /// <summary>
        /// Недоступен для абонента
        /// </summary>
        ClientUnavailableForPartner = 2,

        /// <summary>
        /// Недоступен для пользователя
        /// </summary>
        ClientUnavailableForUser = 3,

        /// <summary>
        /// Для выбранного партнера нет подходящих предложений
        /// </summary>
        NoAvailableOffers = 4
    }
}
