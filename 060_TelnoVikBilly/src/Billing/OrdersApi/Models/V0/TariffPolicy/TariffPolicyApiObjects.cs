/*
 * Tariff policy enums; ApiTariffClientType and RangeValueType serialize to JSON by name, the other
 * two as integers under Json.NET defaults.
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.TariffPolicy
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ApiTariffClientType
    {
        /// <summary>
        /// Names, values and Description labels match ClientType in the Abonents models, so values
        /// convert by integer cast.
        /// </summary>
        [System.ComponentModel.Description("Юридическое лицо")]
        LegalEntity = 1,

        [System.ComponentModel.Description("Индивидуальный предприниматель")]
        IndividualBusinessman = 2,

        [System.ComponentModel.Description("Физическое лицо")]
        PhysicalPerson = 3
    }

    public enum ApiBasePriceType
    {
        Fix = 1,
        Open = 2
    }

    public enum ValueDataUnit
    {
        Unknown = 0,

        // Дни
        Day = 1,

        // Месяцы
        Month = 2,

        // Годы
        Year = 3
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum RangeValueType
    {
        Int = 1
    }
}
