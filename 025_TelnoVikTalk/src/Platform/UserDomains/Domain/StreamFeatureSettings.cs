/*
 * Stream settings combine a flat set of legacy limits with two nested parts, Broadcast and
 * Webinar. While AutoModeEnabled is false, each overridden or obsolete property returns its stored
 * value. While it is true, Available, Enabled and the obsolete limits are computed from the two
 * parts, and the stored values are ignored. Setters write the stored fields whatever the mode.
 * CreateOptions and CreateLimit export the stored values rather than the computed ones, and
 * Create(limit, options) rebuilds an object from them. SystemModify copies another object's values
 * as its getters report them.
 */
using System.Text.Json.Serialization;

using TelnoVik.Talk.Common.Compare;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

// ReSharper disable ObsoleteMemberUsageInObsoleteType

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class StreamFeatureOptions : FeatureOptions, IFeatureOptions<StreamFeatureOptions>
{
    public StreamFeatureOptions(
        bool enabled,
        ColdEmailsClientData? coldEmailsClientData,
        bool autoModeEnabled,
        DateTime? broadcastEmailsUpdatedAt,
        DateTime? webinarEmailsUpdatedAt)
        : base(enabled)
    {
        ColdEmailsClientData = coldEmailsClientData;
        AutoModeEnabled = autoModeEnabled;
        BroadcastEmailsUpdatedAt = broadcastEmailsUpdatedAt;
        WebinarEmailsUpdatedAt = webinarEmailsUpdatedAt;
    }

    public ColdEmailsClientData? ColdEmailsClientData { get; set; }
    public bool AutoModeEnabled { get; set; }
    [Obsolete]
    public DateTime? BroadcastEmailsUpdatedAt { get; set; }
    [Obsolete]
    public DateTime? WebinarEmailsUpdatedAt { get; set; }

    public static StreamFeatureOptions CreateDefault()
    {
        // Default options are disabled, with no cold-email client data, auto mode off and no
        // update timestamps.
        return new StreamFeatureOptions(false, null, false, null, null);
    }
}

[FeatureIdentity(FeatureType.Stream, ProductType.Vcs)]
public class StreamFeatureSettings : FeatureSettings, IFeatureSettings<StreamFeatureSettings, StreamFeatureLimit, StreamFeatureOptions>
{
    /// <summary>
    /// These fields hold the values set directly. The matching properties return them only while
    /// AutoModeEnabled is false, and CreateLimit and CreateOptions read them directly.
    /// </summary>
    private int _maxStreamsCount;
    private int _maxViewersPerStream;
    private bool _enabledLandings;
    private bool _enabledColdEmails;
    private int _maxColdEmailsPerTariff;
    private int _additionalColdEmailsPerTariff;
    private DateTime _startTariffDate;
    private DateTime _endTariffDate;
    private bool _enabledStreamApi;
    private ColdEmailsClientData? _coldEmailsClientData;
    private bool _enabledPostMailing;
    private bool _enabledBroadcasts;
    private bool _enabledRtmpBroadcasts;
    private bool _enabledWebinars;

    /// <summary>
    /// Either part may be null; every computed getter treats a missing part as contributing false,
    /// zero or no date.
    /// </summary>
    [NoFeatureIdentity] public BroadcastFeatureSettings? Broadcast { get; set; }
    [NoFeatureIdentity] public WebinarFeatureSettings? Webinar { get; set; }
    public bool AutoModeEnabled { get; set; }

    /// <summary>
    /// In auto mode the feature counts as available when at least one part is available, and
    /// base.Available is ignored; Enabled follows the same rule.
    /// </summary>
    public override bool Available => AutoModeEnabled ? Broadcast?.Available == true || Webinar?.Available == true : base.Available;
    public override bool Enabled => AutoModeEnabled ? Broadcast?.Enabled == true || Webinar?.Enabled == true : base.Enabled;

    /// <summary>
    /// Only the ColdEmailsClientData getter reads these timestamps, to choose between the two
    /// parts' client data.
    /// </summary>
    [Obsolete]
    public DateTime? BroadcastEmailsUpdatedAt { get; set; }
    [Obsolete]
    public DateTime? WebinarEmailsUpdatedAt { get; set; }

    [Obsolete]
    public int MaxStreamsCount
    {
        // In auto mode the two parts' stream counts are added, and a missing part counts as 0. For
        // example, Broadcast 3 and Webinar 2 give 5, and Broadcast 3 with no Webinar gives 3.
        get => AutoModeEnabled
                   ? (Broadcast?.MaxStreamsCount ?? 0) + (Webinar?.MaxStreamsCount ?? 0)
                   : _maxStreamsCount;
        set => _maxStreamsCount = value;
    }

    [Obsolete]
    public int MaxViewersPerStream
    {
        // In auto mode the larger of the two per-stream viewer limits is used instead of a sum, so
        // 100 and 500 give 500.
        get => AutoModeEnabled
                   ? Math.Max(
                       Broadcast?.MaxViewersPerStream ?? 0,
                       Webinar?.MaxViewersPerStream ?? 0)
                   : _maxViewersPerStream;
        set => _maxViewersPerStream = value;
    }

    [Obsolete]
    public bool EnabledLandings
    {
        // In auto mode a boolean limit is true when either part has it, and a null part counts as
        // false.
        get => AutoModeEnabled
                   ? Broadcast?.EnabledLandings == true
                     || Webinar?.EnabledLandings == true
                   : _enabledLandings;
        set => _enabledLandings = value;
    }

    [Obsolete]
    public bool EnabledColdEmails
    {
        get => AutoModeEnabled
                   ? Broadcast?.EnabledColdEmails == true
                     || Webinar?.EnabledColdEmails == true
                   : _enabledColdEmails;
        set => _enabledColdEmails = value;
    }

    [Obsolete]
    public int MaxColdEmailsPerTariff
    {
        // In auto mode the cold-email quotas of both parts are added, as with MaxStreamsCount.
        get => AutoModeEnabled
                   ? (Broadcast?.MaxColdEmailsPerTariff ?? 0) + (Webinar?.MaxColdEmailsPerTariff ?? 0)
                   : _maxColdEmailsPerTariff;
        set => _maxColdEmailsPerTariff = value;
    }

    [Obsolete]
    public int AdditionalColdEmailsPerTariff
    {
        get => AutoModeEnabled
                   ? (Broadcast?.AdditionalColdEmailsPerTariff ?? 0) + (Webinar?.AdditionalColdEmailsPerTariff ?? 0)
                   : _additionalColdEmailsPerTariff;
        set => _additionalColdEmailsPerTariff = value;
    }

    [Obsolete]
    public DateTime StartTariffDate
    {
        // In auto mode DateTime.MinValue means no date. If Broadcast is missing or has no date,
        // Webinar's date is returned, or MinValue when Webinar is also null. If only Webinar lacks
        // a date, Broadcast's date is used. With both dates set, the earlier one wins.
        get => AutoModeEnabled
                   ? Broadcast is null || Broadcast.StartTariffDate == DateTime.MinValue
                         ? Webinar?.StartTariffDate ?? default
                         : Webinar is null || Webinar.StartTariffDate == DateTime.MinValue
                             ? Broadcast?.StartTariffDate ?? default
                             : Broadcast.StartTariffDate < Webinar.StartTariffDate
                                 ? Broadcast.StartTariffDate
                                 : Webinar.StartTariffDate
                   : _startTariffDate;
        set => _startTariffDate = value;
    }

    /// <summary>
    /// Reads the stored start date directly, bypassing the auto-mode calculation.
    /// </summary>
    [Obsolete("Нужно для миграции, не использовать в бизнес-логике")]
    public DateTime InternalStartTariffDate => _startTariffDate;

    [Obsolete("Нужно для миграции, не использовать в бизнес-логике")]
    public DateTime InternalEndTariffDate => _endTariffDate;

    [Obsolete]
    public DateTime EndTariffDate
    {
        // Works like StartTariffDate but for the end date: a part that is missing or has MinValue
        // is skipped, and with both dates set the later one wins.
        get => AutoModeEnabled
                   ? Broadcast?.EndTariffDate == null || Broadcast.EndTariffDate == DateTime.MinValue
                         ? Webinar?.EndTariffDate ?? default
                         : Webinar?.EndTariffDate == null || Webinar.EndTariffDate == DateTime.MinValue
                             ? Broadcast?.EndTariffDate ?? default
                             : Broadcast.EndTariffDate > Webinar.EndTariffDate
                                 ? Broadcast.EndTariffDate
                                 : Webinar.EndTariffDate
                   : _endTariffDate;
        set => _endTariffDate = value;
    }

    [Obsolete]
    public bool EnabledStreamApi
    {
        // In auto mode this is true when either part has EnabledApi.
        get => AutoModeEnabled
                   ? Broadcast?.EnabledApi == true
                     || Webinar?.EnabledApi == true
                   : _enabledStreamApi;
        set => _enabledStreamApi = value;
    }

    [Obsolete]
    public ColdEmailsClientData? ColdEmailsClientData
    {
        // In auto mode, if only one part has client data, that part's data is returned. If both
        // parts or neither do, the part whose emails timestamp is later is chosen, with a null
        // timestamp counting as MinValue. Broadcast wins only when its timestamp is strictly
        // later, so equal or both-null timestamps choose Webinar.
        get => AutoModeEnabled
                   ? Broadcast?.ColdEmailsClientData is null
                     && Webinar?.ColdEmailsClientData is not null
                         ? Webinar?.ColdEmailsClientData
                         : Webinar?.ColdEmailsClientData is null
                             && Broadcast?.ColdEmailsClientData is not null
                                 ? Broadcast?.ColdEmailsClientData
                                 : (BroadcastEmailsUpdatedAt ?? DateTime.MinValue)
                                 > (WebinarEmailsUpdatedAt ?? DateTime.MinValue)
                                     ? Broadcast?.ColdEmailsClientData
                                     : Webinar?.ColdEmailsClientData
                   : _coldEmailsClientData;
        set => _coldEmailsClientData = value;
    }

    [Obsolete]
    public bool EnabledPostMailing
    {
        get => AutoModeEnabled
                   ? Broadcast?.EnabledPostMailing == true
                     || Webinar?.EnabledPostMailing == true
                   : _enabledPostMailing;
        set => _enabledPostMailing = value;
    }

    [Obsolete]
    public bool EnabledBroadcasts
    {
        // In auto mode each event-type flag is true when either part's EventType has it.
        get => AutoModeEnabled
                   ? Broadcast?.EventType.EnabledBroadcasts == true
                     || Webinar?.EventType.EnabledBroadcasts == true
                   : _enabledBroadcasts;
        set => _enabledBroadcasts = value;
    }

    [Obsolete]
    public bool EnabledRtmpBroadcasts
    {
        get => AutoModeEnabled
                   ? Broadcast?.EventType.EnabledRtmpBroadcasts == true
                     || Webinar?.EventType.EnabledRtmpBroadcasts == true
                   : _enabledRtmpBroadcasts;
        set => _enabledRtmpBroadcasts = value;
    }

    [Obsolete]
    public bool EnabledWebinars
    {
        get => AutoModeEnabled
                   ? Webinar?.EventType.EnabledWebinars == true
                     || Broadcast?.EventType.EnabledWebinars == true
                   : _enabledWebinars;
        set => _enabledWebinars = value;
    }

    /// <summary>
    /// Each property setter stores into its backing field whatever the mode, so assigning
    /// AutoModeEnabled after the legacy values does not change what is stored. The parts default to
    /// null when they are not passed.
    /// </summary>
    [JsonConstructor]
    private StreamFeatureSettings(
        bool available,
        bool enabled,
        int maxStreamsCount,
        int maxViewersPerStream,
        bool enabledLandings,
        bool enabledColdEmails,
        int maxColdEmailsPerTariff,
        int additionalColdEmailsPerTariff,
        DateTime startTariffDate,
        DateTime endTariffDate,
        ColdEmailsClientData? coldEmailsClientData,
        bool enabledStreamApi,
        bool enabledPostMailing,
        bool enabledBroadcasts,
        bool enabledRtmpBroadcasts,
        bool enabledWebinars,
        bool autoModeEnabled,
        BroadcastFeatureSettings? broadcast = null,
        WebinarFeatureSettings? webinar = null)
        : base(available, enabled)
    {
        MaxStreamsCount = maxStreamsCount;
        MaxViewersPerStream = maxViewersPerStream;
        EnabledLandings = enabledLandings;
        EnabledColdEmails = enabledColdEmails;
        MaxColdEmailsPerTariff = maxColdEmailsPerTariff;
        ColdEmailsClientData = coldEmailsClientData;
        AdditionalColdEmailsPerTariff = additionalColdEmailsPerTariff;
        StartTariffDate = startTariffDate;
        EndTariffDate = endTariffDate;
        EnabledStreamApi = enabledStreamApi;
        EnabledPostMailing = enabledPostMailing;
        EnabledBroadcasts = enabledBroadcasts;
        EnabledRtmpBroadcasts = enabledRtmpBroadcasts;
        EnabledWebinars = enabledWebinars;
        AutoModeEnabled = autoModeEnabled;
        Broadcast = broadcast;
        Webinar = webinar;
    }

    public static StreamFeatureSettings CreateDefault()
    {
        // Every flag is off, counts are zero, dates are MinValue and auto mode is off, but both
        // parts are present and neither is available nor enabled. Switching auto mode on therefore
        // yields false and zero from real parts rather than from null ones.
        return new StreamFeatureSettings(false, false, 0, 0, false, false, 0, 0, DateTime.MinValue, DateTime.MinValue, null, false, false, false, false, false, false, new BroadcastFeatureSettings(false, false), new WebinarFeatureSettings(false, false));
    }

    public static StreamFeatureSettings Create(StreamFeatureLimit limit, StreamFeatureOptions options)
    {
        // The limit supplies all quotas and flags, and the options supply Enabled, client data and
        // auto mode. Tariff dates start at MinValue, the update timestamps stay null, and both
        // parts are new and neither available nor enabled. An object rebuilt here in auto mode
        // therefore reports nothing available until the parts are replaced.
        return new StreamFeatureSettings(
            limit.Available,
            options.Enabled,
            limit.MaxStreamsCount,
            limit.MaxViewersPerStream,
            limit.EnabledLandings,
            limit.EnabledColdEmails,
            limit.MaxColdEmailsPerTariff,
            limit.AdditionalColdEmailsPerTariff,
            DateTime.MinValue,
            DateTime.MinValue,
            options.ColdEmailsClientData,
            limit.EnabledStreamApi,
            limit.EnabledPostMailing,
            limit.EnabledEventTypes.EnabledBroadcasts,
            limit.EnabledEventTypes.EnabledRtmpBroadcasts,
            limit.EnabledEventTypes.EnabledWebinars,
            options.AutoModeEnabled,
            new BroadcastFeatureSettings(false, false),
            new WebinarFeatureSettings(false, false));
    }

    /// <summary>
    /// Takes every value directly; unlike Create(limit, options), the parts stay null when they are
    /// omitted.
    /// </summary>
    public static StreamFeatureSettings Create(
        bool available,
        bool enabled,
        int maxStreamsCount,
        int maxViewersPerStream,
        bool enabledLandings,
        bool enabledColdEmails,
        int maxColdEmailsPerTariff,
        int additionalColdEmailsPerTariff,
        DateTime startTariffDate,
        DateTime endTariffDate,
        ColdEmailsClientData? coldEmailsClientData,
        bool enabledStreamApi,
        bool enabledPostMailing,
        bool enabledBroadcasts,
        bool enabledRtmpBroadcasts,
        bool enabledWebinars,
        bool autoModeEnabled,
        BroadcastFeatureSettings? broadcastFeatureSettings = null,
        WebinarFeatureSettings? webinarFeatureSettings = null)
    {
        return new StreamFeatureSettings(
            available,
            enabled,
            maxStreamsCount,
            maxViewersPerStream,
            enabledLandings,
            enabledColdEmails,
            maxColdEmailsPerTariff,
            additionalColdEmailsPerTariff,
            startTariffDate,
            endTariffDate,
            coldEmailsClientData,
            enabledStreamApi,
            enabledPostMailing,
            enabledBroadcasts,
            enabledRtmpBroadcasts,
            enabledWebinars,
            autoModeEnabled,
            broadcastFeatureSettings,
            webinarFeatureSettings);
    }

    public StreamFeatureOptions CreateOptions()
    {
        // Uses base.Enabled and the stored client data rather than the computed properties, so the
        // exported options keep the directly set values even in auto mode.
        return new StreamFeatureOptions(
            base.Enabled,
            _coldEmailsClientData,
            AutoModeEnabled,
            BroadcastEmailsUpdatedAt,
            WebinarEmailsUpdatedAt);
    }

    public StreamFeatureLimit CreateLimit()
    {
        // Like CreateOptions, this exports base.Available and the backing fields; the tariff dates
        // and the two parts are not part of the limit. StreamEnabledEventType takes webinars
        // first, then broadcasts, then RTMP broadcasts.
        return new StreamFeatureLimit(
            base.Available,
            _maxStreamsCount,
            _maxViewersPerStream,
            _enabledLandings,
            _enabledColdEmails,
            _maxColdEmailsPerTariff,
            _additionalColdEmailsPerTariff,
            _enabledStreamApi,
            _enabledPostMailing,
            new StreamEnabledEventType(_enabledWebinars, _enabledBroadcasts, _enabledRtmpBroadcasts));
    }

    public override void SystemModify(FeatureSettings settings)
    {
        // This is a direct cast, so another settings type throws InvalidCastException. Values are
        // read through the source's getters, so when the source is in auto mode, its computed
        // totals, not its stored fields, are written into this object's backing fields.
        var streamSettings = (StreamFeatureSettings)settings;
        MaxStreamsCount = streamSettings.MaxStreamsCount;
        MaxViewersPerStream = streamSettings.MaxViewersPerStream;
        EnabledLandings = streamSettings.EnabledLandings;
        EnabledColdEmails = streamSettings.EnabledColdEmails;
        MaxColdEmailsPerTariff = streamSettings.MaxColdEmailsPerTariff;
        AdditionalColdEmailsPerTariff = streamSettings.AdditionalColdEmailsPerTariff;
        StartTariffDate = streamSettings.StartTariffDate;
        EndTariffDate = streamSettings.EndTariffDate;
        ColdEmailsClientData = streamSettings.ColdEmailsClientData;
        EnabledStreamApi = streamSettings.EnabledStreamApi;
        EnabledPostMailing = streamSettings.EnabledPostMailing;
        EnabledBroadcasts = streamSettings.EnabledBroadcasts;
        EnabledRtmpBroadcasts = streamSettings.EnabledRtmpBroadcasts;
        EnabledWebinars = streamSettings.EnabledWebinars;
        // The parts are taken as the source holds them, and AutoModeEnabled is copied last;
        // because the setters ignore the mode, this order does not affect what is stored.
        Broadcast = streamSettings.Broadcast;
        Webinar = streamSettings.Webinar;
        AutoModeEnabled = streamSettings.AutoModeEnabled;

        base.SystemModify(settings);
    }
}
