using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V1.Delivery
{
    /// <summary>
    /// Starts at 1, so an unset value (0) matches no member.
    /// </summary>
    public enum DeliveryNecessity
    {
        Required = 1, // Обязательно
        Optional = 2, // По выбору
        NotNecessary = 3 // Не нужно
    }

    /// <summary>
    /// Zero is not a defined strategy.
    /// </summary>
    public enum DeliveryStrategy
    {
        Partner = 1, // Передача автоматической доставке партнера
        Courier = 2, // Передача менеджерам
        ReceiveTokenFromNonAccreditedPartner = 3 // Получение токена от неаккредитованного партнера.
    }
}
