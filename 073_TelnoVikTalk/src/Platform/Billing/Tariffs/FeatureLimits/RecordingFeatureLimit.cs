using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;

namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

/// <summary>
/// Recording feature. When two plans are merged, MaxDurationMinutes takes the larger value, sizes
/// and local durations are added, and the thread count takes the larger value, with unlimited
/// winning.
/// </summary>
public class RecordingFeatureLimit : FeatureLimit, IFeatureLimit<RecordingFeatureLimit>
{
    private const int DefaultMaxDurationMinutes = 120;

    public RecordingFeatureLimit()
    {
    }

    public RecordingFeatureLimit(bool available, int maxDurationMinutes, NumberLimit maxThreadCount, NumberLimit maxRecordingsSize, bool enableCloudRecording, bool enableAutoMeetingRecording, NumberLimit localRecordingMaxDurationMinutes, bool audioTracksRecording)
        : base(available)
    {
        MaxDurationMinutes = maxDurationMinutes;
        MaxThreadCount = maxThreadCount;
        MaxRecordingsSize = maxRecordingsSize;
        EnableCloudRecording = enableCloudRecording;
        EnableAutoMeetingRecording = enableAutoMeetingRecording;
        LocalRecordingMaxDurationMinutes = localRecordingMaxDurationMinutes;
        AudioTracksRecording = audioTracksRecording;
    }

    /// <summary>
    /// Максимальная длительность записи
    /// </summary>
    public int MaxDurationMinutes { get; set; }

    /// <summary>
    /// Количество одновременных загрузок
    /// </summary>
    public NumberLimit MaxThreadCount { get; set; }

    /// <summary>
    /// Максимально доступный размер записей -
    /// Размер локальных записей в папке на ПК пользователя на Windows +
    /// Размер облачных записей +
    /// Размер загрузок записей в облако
    /// </summary>
    public NumberLimit MaxRecordingsSize { get; set; }

    /// <summary>
    /// Можно ли включать автоматическую запись для новых конференций
    /// </summary>
    public bool EnableAutoMeetingRecording { get; set; }

    /// <summary>
    /// Можно ли сохранять и скачивать записи конференций с сервера
    /// </summary>
    public bool EnableCloudRecording { get; set; }

    /// <summary>
    /// Максимальная длительность записи на локальном ПК
    /// </summary>
    public NumberLimit LocalRecordingMaxDurationMinutes { get; set; }

    /// <summary>
    /// Запись аудиодорожек участников.
    /// </summary>
    public bool AudioTracksRecording { get; set; }

    /// <summary>
    /// Only Available and MaxDurationMinutes are set, to true and 120. The NumberLimit properties
    /// keep whatever value their type defaults to, and every other flag stays false.
    /// </summary>
    public static RecordingFeatureLimit CreateDefault()
    {
        return new RecordingFeatureLimit
        {
            Available = true,
            MaxDurationMinutes = DefaultMaxDurationMinutes
        };
    }
}
