/*
 * Shared display texts meaning any in masculine, feminine and plural forms, plus active and
 * archived.
 */
namespace TelnoVik.LIT.ReportsSender.Views.Search
{
    public static class AnyItemNames
    {
        public const string Luboy = "любой";
        public const string Lubaya = "любая";
        public const string Lubie = "любые";
        public const string ActiveAndArchived = "Активные и архивные";
    }
}
