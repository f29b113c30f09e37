/*
 * Recognition limit with availability, subtitle and transcript flags. Its only constructor takes
 * all three values, so every instance is built with them explicitly. The default turns all three
 * off.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class StreamRecognitionFeatureLimit : FeatureLimit, IFeatureLimit<StreamRecognitionFeatureLimit>
{
    public StreamRecognitionFeatureLimit(bool available, bool subtitlesAvailable, bool transcriptAvailable)
        : base(available)
    {
        SubtitlesAvailable = subtitlesAvailable;
        TranscriptAvailable = transcriptAvailable;
    }

    public bool SubtitlesAvailable { get; set; }

    public bool TranscriptAvailable { get; set; }

    public static StreamRecognitionFeatureLimit CreateDefault()
    {
        return new StreamRecognitionFeatureLimit(false, false, false);
    }
}
