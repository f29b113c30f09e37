using System.Xml.Serialization;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.DeliverySettings
{
    /// <summary>
    /// Same numbers and meanings as DeliveryNecessity, from 1 to 3.
    /// </summary>
    public enum RecipientRequired
    {
        Required = 1, // Требуется
        Optional = 2, // По выбору
        NotNecessary = 3 // Не нужно
    }
}
