/*
 * Holds the lowercase tariff name strings. IsValid and IsPaid lowercase their input before lookup,
 * so these values must stay lowercase to match.
 */
namespace TelnoVik.Talk.Billing.Tariffs.Domain
{
    public static partial class TariffName
    {
        public const string Free = "free";
        public const string Trial = "trial"; // триальный тариф VCS
        public const string StreamTrial = "stream_trial"; // триальный тариф Stream
        public const string Prof = "prof";
        public const string Business = "business";
        public const string BusinessPlus = "business_plus";
        public const string Corporate = "corporate";
        public const string Webinar = "webinar";
        public const string Broadcast = "broadcast";

        /// <summary>
        /// no_tariff is absent from AllTariffNames, so IsValid rejects it even though GetTariffType
        /// accepts it.
        /// </summary>
        public const string
            NoTariff = "no_tariff";
    }
}
