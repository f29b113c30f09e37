/*
 * Holds URN strings naming report correction kinds, in separate Pfr and Sfr sets.
 */
namespace KE.API.ExternDocflowServiceV2
{
    public class CorrectionTypes
    {
        /// <summary>
        /// Each Pfr value is the pfr-report-correction-type URN prefix followed by a kind; the Sfr
        /// set repeats the same six kinds with the sfr prefix, so a value from one set never equals
        /// one from the other.
        /// </summary>
        public static class Pfr
        {
            public const string Initial = "urn:pfr-report-correction-type:initial";
            public const string Corrective = "urn:pfr-report-correction-type:corrective";
            public const string Abrogative = "urn:pfr-report-correction-type:abrogative";
            public const string Additional = "urn:pfr-report-correction-type:additional";
            public const string PensionAssignment = "urn:pfr-report-correction-type:pension-assignment";
            public const string Special = "urn:pfr-report-correction-type:special";
        }

        public static class Sfr
        {
            public const string Initial = "urn:sfr-report-correction-type:initial";
            public const string Corrective = "urn:sfr-report-correction-type:corrective";
            public const string Abrogative = "urn:sfr-report-correction-type:abrogative";
            public const string Additional = "urn:sfr-report-correction-type:additional";
            public const string PensionAssignment = "urn:sfr-report-correction-type:pension-assignment";
            public const string Special = "urn:sfr-report-correction-type:special";
        }
    }
}
