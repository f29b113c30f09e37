/*
 * Names of the keys used in ThrottlingDefinition.Properties; ThrottlingBuilder writes all of them,
 * the check flags and the limits alike.
 */
namespace TelnoVik.Talk.Throttling.Domain
{
    public static class ThrottlingProperties
    {
        public static string Key = "RequestKey";
        public static string AllowedRequestsAmount = "AllowedRequestsAmount";
        public static string Period = "Period";
        public static string AllowParallelRequestAmount = "AllowParallelRequestAmount";
        public static string CheckRateLimit = "CheckRateLimit";
        public static string CheckParallelRequest = "CheckParallelRequest";
    }
}
