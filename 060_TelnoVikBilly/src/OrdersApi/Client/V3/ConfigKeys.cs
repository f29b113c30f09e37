namespace TelnoVik.Billy.OrdersApi.Client.V3
{
    /// <summary>
    /// Keys for settings read from cluster configuration.
    /// </summary>
    public class ConfigKeys
    {
        /// <summary>
        /// Максимальное количество тарифов в одном запросе к методу предрасчёта: Carts.GetForPrecalculate
        /// </summary>
        public const string MaxTariffsInRequestInPrecalculate = "billing/OrdersApi/MaxTariffsInRequestInPrecalculate";
        /// <summary>
        /// Maximum number of positions in one precalculation request.
        /// </summary>
        public const string MaxPositionsInRequestInPrecalculate = "billing/OrdersApi/MaxPositionsInRequestInPrecalculate";
    }
}
