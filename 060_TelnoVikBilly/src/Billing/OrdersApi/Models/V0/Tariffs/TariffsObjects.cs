/*
 * Tariff enums: abonent role, activation state and tariff type; only TariffType carries
 * StringEnumConverter, so it alone goes to JSON by name.
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Tariffs
{
    public enum AbonentCategory
    {
        Payer = 1, // Клиент, получающий счет
        Recipient = 2 // Клиент, использующий
    }

    public enum State
    {
        Undefined = 0,
        Inactive = 1,
        Activated = 2,
        Deactivated = 3
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum TariffType
    {
        /// <summary>
        /// Same as ExternalTariffType plus Unknown at 0.
        /// </summary>
        Unknown = 0,
        Main = 1,
        Workplace = 2,
        Other = 3,
        Modifier = 4
    }
}
