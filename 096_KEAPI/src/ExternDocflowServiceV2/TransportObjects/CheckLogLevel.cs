/*
 * String values for check log severities: error, warning and info.
 */
namespace KE.API.ExternDocflowServiceV2.TransportObjects
{
    public static class CheckLogLevel
    {
        public const string Error = "error";
        public const string Warning = "warning";
        public const string Info = "info";
    }
}
