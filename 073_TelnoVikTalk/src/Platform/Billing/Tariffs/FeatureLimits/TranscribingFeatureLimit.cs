/*
 * Feature limit for transcription with four extra flags, for editing, summarization, protocol and
 * diarization, all settable and not checked against each other.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits
{
    public class TranscribingFeatureLimit : FeatureLimit, IFeatureLimit<TranscribingFeatureLimit>
    {
        // For serializer
        public TranscribingFeatureLimit()
        {
        }

        public TranscribingFeatureLimit(bool available, bool canEdit, bool summarizationAvailable, bool protocolAvailable, bool diarizationAvailable) : base(available)
        {
            CanEdit = canEdit;
            SummarizationAvailable = summarizationAvailable;
            ProtocolAvailable = protocolAvailable;
            DiarizationAvailable = diarizationAvailable;
        }

        public bool CanEdit { get; set; }

        public bool SummarizationAvailable { get; set; }

        public bool ProtocolAvailable { get; set; }

        public bool DiarizationAvailable { get; set; }

        public static TranscribingFeatureLimit CreateDefault()
        {
            // Only summarization defaults to true here. The parameterless constructor leaves it
            // false, so the two empty-state paths differ on that one flag.
            return new TranscribingFeatureLimit(available : false, canEdit : false, summarizationAvailable : true, protocolAvailable : false, diarizationAvailable : false);
        }
    }
}
