/*
 * Product catalog enums, each marked with StringEnumConverter so Json.NET writes and reads them by
 * member name instead of number; renaming a member therefore changes the JSON.
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.ProductCatalog
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ExternalGoodType
    {
        /// <summary>
        /// Numbering starts at 3, so values below 3 match no good type.
        /// </summary>
        Certificate = 3, // Только не основной сертификат
        License = 4,
        Token = 5,
        OnetimeService = 6,
        TariffPlan = 7,
        Hardware = 8
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum ExternalTariffType
    {
        Main = 1,
        Workplace = 2,
        Other = 3,
        Modifier = 4
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum ExternalBasisCostType
    {
        Fix = 1,
        Open = 2
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum ExternalResourceType
    {
        Static = 1,
        Dynamic = 2
    }
}
