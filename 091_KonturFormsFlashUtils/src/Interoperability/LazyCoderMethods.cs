namespace Kontur.Forms.Interoperability
{
    /// <summary>
    /// Helpers that generated code calls for null-safe reads.
    /// </summary>
    public static class LazyCoderMethods
    {
        public static string StringValueOrEmpty(string value) => value ?? string.Empty;

        public static T GetValueOrDefault<T>(T? value) where T : struct => value.GetValueOrDefault();

        public static bool HasValue<T>(T? value) where T : struct => value.HasValue;
    }
}
