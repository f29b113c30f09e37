/*
 * Holds streaming settings in two layouts. The legacy one keeps flat fields for limits, tariff
 * dates and flags. The newer one uses separate Broadcast and Webinar child settings.
 * AutoModeEnabled picks between them. When it is true, Available, Enabled and every obsolete
 * property are computed from the two children. When it is false, they return the base values or
 * the private backing fields. Setters always write the backing fields whatever the mode, so a
 * value written in auto mode stays hidden until AutoModeEnabled is switched off. SystemModify
 * reads the source through these getters, so a source in auto mode hands over its computed totals.
 */
using System;
using System.Linq;

namespace TelnoVik.Talk.UserDomains.Domain
{
    public class StreamFeatureSettings : FeatureSettings
    {
        /// <summary>
        /// Backing fields for the obsolete properties below. They are read only while
        /// AutoModeEnabled is false.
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

        public BroadcastFeatureSettings? Broadcast { get; set; }

        public WebinarFeatureSettings? Webinar { get; set; }

        /// <summary>
        /// Switches every overridden getter between the child-derived values and the stored legacy
        /// values.
        /// </summary>
        public bool AutoModeEnabled { get; set; }

        /// <summary>
        /// In auto mode this is true when either child is available. With both children null it is
        /// false, whatever the base value holds.
        /// </summary>
        public override bool Available => AutoModeEnabled ? Broadcast?.Available == true || Webinar?.Available == true : base.Available;

        /// <summary>
        /// Same rule as Available. For example, Broadcast disabled and Webinar enabled gives true.
        /// </summary>
        public override bool Enabled => AutoModeEnabled ? Broadcast?.Enabled == true || Webinar?.Enabled == true : base.Enabled;

        /// <summary>
        /// Used only to choose between the children's ColdEmailsClientData when both children are
        /// present.
        /// </summary>
        [Obsolete]
        public DateTime? BroadcastEmailsUpdatedAt { get; set; }

        [Obsolete]
        public DateTime? WebinarEmailsUpdatedAt { get; set; }

        [Obsolete]
        public int MaxStreamsCount
        {
            // Auto mode adds both children's counts, and a missing child counts as 0. For example,
            // Broadcast 3 and Webinar absent gives 3.
            get => AutoModeEnabled ? (Broadcast?.MaxStreamsCount ?? 0) + (Webinar?.MaxStreamsCount ?? 0) : _maxStreamsCount;

            set => _maxStreamsCount = value;
        }

        [Obsolete]
        public int MaxViewersPerStream
        {
            // Auto mode takes the larger value rather than the sum. For example, Broadcast 100 and
            // Webinar 500 gives 500, and two missing children give 0.
            get => AutoModeEnabled ? Math.Max(Broadcast?.MaxViewersPerStream ?? 0, Webinar?.MaxViewersPerStream ?? 0) : _maxViewersPerStream;

            set => _maxViewersPerStream = value;
        }

        [Obsolete]
        public bool EnabledLandings
        {
            // Auto mode gives true when either child has landings enabled.
            get => AutoModeEnabled ? Broadcast?.EnabledLandings == true || Webinar?.EnabledLandings == true : _enabledLandings;

            set => _enabledLandings = value;
        }

        [Obsolete]
        public bool EnabledColdEmails
        {
            get => AutoModeEnabled ? Broadcast?.EnabledColdEmails == true || Webinar?.EnabledColdEmails == true : _enabledColdEmails;

            set => _enabledColdEmails = value;
        }

        [Obsolete]
        public int MaxColdEmailsPerTariff
        {
            // Auto mode adds both children's quotas, and a missing child counts as 0. For example,
            // 1000 and 500 give 1500.
            get => AutoModeEnabled ? (Broadcast?.MaxColdEmailsPerTariff ?? 0) + (Webinar?.MaxColdEmailsPerTariff ?? 0) : _maxColdEmailsPerTariff;

            set => _maxColdEmailsPerTariff = value;
        }

        [Obsolete]
        public int AdditionalColdEmailsPerTariff
        {
            // Summed across children the same way as MaxColdEmailsPerTariff.
            get => AutoModeEnabled ? (Broadcast?.AdditionalColdEmailsPerTariff ?? 0) + (Webinar?.AdditionalColdEmailsPerTariff ?? 0) : _additionalColdEmailsPerTariff;

            set => _additionalColdEmailsPerTariff = value;
        }

        [Obsolete]
        public DateTime StartTariffDate
        {
            get
            {
                // Auto mode returns the earlier of the two children's start dates. When one side's
                // value is null, the other side's is used. When both are null, the result is
                // default(DateTime), which is DateTime.MinValue.
                return AutoModeEnabled ? Broadcast?.StartTariffDate == null ? Webinar?.StartTariffDate ?? default
                           : Webinar?.StartTariffDate == null ? Broadcast?.StartTariffDate ?? default
                           : Broadcast.StartTariffDate < Webinar.StartTariffDate ? Broadcast.StartTariffDate
                           : Webinar.StartTariffDate
                           : _startTariffDate;
            }

            set => _startTariffDate = value;
        }

        [Obsolete]
        public DateTime EndTariffDate
        {
            get
            {
                // Mirror of StartTariffDate, except that the later end date wins, so the computed
                // tariff period covers both children.
                return AutoModeEnabled ? Broadcast?.EndTariffDate == null ? Webinar?.EndTariffDate ?? default
                           : Webinar?.EndTariffDate == null ? Broadcast?.EndTariffDate ?? default
                           : Broadcast.EndTariffDate > Webinar.EndTariffDate ? Broadcast.EndTariffDate
                           : Webinar.EndTariffDate
                           : _endTariffDate;
            }

            set => _endTariffDate = value;
        }

        [Obsolete]
        public bool EnabledStreamApi
        {
            // Reads each child's EnabledApi flag, which has a different name from this property.
            get => AutoModeEnabled ? Broadcast?.EnabledApi == true || Webinar?.EnabledApi == true : _enabledStreamApi;

            set => _enabledStreamApi = value;
        }

        [Obsolete]
        public ColdEmailsClientData? ColdEmailsClientData
        {
            get
            {
                // If only one child exists, its data is returned. If both exist, Broadcast's data
                // wins only when BroadcastEmailsUpdatedAt is strictly later. Equal timestamps, or
                // a null on either side, make the lifted comparison false, so Webinar's data is
                // returned. If neither child exists, the result is null.
                if (AutoModeEnabled)
                {
                    if (Broadcast != null && Webinar == null)
                        return Broadcast?.ColdEmailsClientData;
                    if (Webinar != null && Broadcast == null)
                        return Webinar?.ColdEmailsClientData;
                    return BroadcastEmailsUpdatedAt > WebinarEmailsUpdatedAt ? Broadcast?.ColdEmailsClientData : Webinar?.ColdEmailsClientData;
                }

                return _coldEmailsClientData;
            }

            set => _coldEmailsClientData = value;
        }

        [Obsolete]
        public bool EnabledPostMailing
        {
            get => AutoModeEnabled ? Broadcast?.EnabledPostMailing == true || Webinar?.EnabledPostMailing == true : _enabledPostMailing;

            set => _enabledPostMailing = value;
        }

        [Obsolete]
        public bool EnabledBroadcasts
        {
            // This and the next two flags read each child's EventType instead of the child itself,
            // and are true when either child's EventType is.
            get => AutoModeEnabled ? Broadcast?.EventType.EnabledBroadcasts == true || Webinar?.EventType.EnabledBroadcasts == true : _enabledBroadcasts;

            set => _enabledBroadcasts = value;
        }

        [Obsolete]
        public bool EnabledRtmpBroadcasts
        {
            get => AutoModeEnabled ? Broadcast?.EventType.EnabledRtmpBroadcasts == true || Webinar?.EventType.EnabledRtmpBroadcasts == true : _enabledRtmpBroadcasts;

            set => _enabledRtmpBroadcasts = value;
        }

        [Obsolete]
        public bool EnabledWebinars
        {
            get => AutoModeEnabled ? Webinar?.EventType.EnabledWebinars == true || Broadcast?.EventType.EnabledWebinars == true : _enabledWebinars;

            set => _enabledWebinars = value;
        }

        private StreamFeatureSettings(bool available,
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
            : base(available, enabled)
        {
            // These assignments go through the property setters, which write the backing fields
            // regardless of mode. That is why AutoModeEnabled can be set after them.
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
            Broadcast = broadcastFeatureSettings;
            Webinar = webinarFeatureSettings;
        }

        /// <summary>
        /// Everything is off or zero, the dates are DateTime.MinValue, there are no children and
        /// auto mode is off, so the getters return these stored values.
        /// </summary>
        public static StreamFeatureSettings CreateDefault()
        {
            return new StreamFeatureSettings(
                false,
                false,
                0,
                0,
                false,
                false,
                0,
                0,
                DateTime.MinValue,
                DateTime.MinValue,
                null,
                false,
                false,
                false,
                false,
                false,
                false);
        }

        /// <summary>
        /// The public way in, because the constructor is private. Arguments are passed through in
        /// the same order.
        /// </summary>
        public static StreamFeatureSettings Create(bool available,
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
            => new StreamFeatureSettings(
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

        /// <summary>
        /// The argument must be a StreamFeatureSettings, or the cast throws. Each legacy value is
        /// read through the source's getter. For example, a source in auto mode with children
        /// holding 3 and 2 streams writes 5 into this object's own field. The same Broadcast and
        /// Webinar values are then assigned and auto mode is copied last. The setters do not read
        /// AutoModeEnabled, so that order does not change what is stored.
        /// </summary>
        public override void SystemModify(FeatureSettings settings)
        {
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
            Broadcast = streamSettings.Broadcast;
            Webinar = streamSettings.Webinar;
            AutoModeEnabled = streamSettings.AutoModeEnabled;
            base.SystemModify(settings);
        }
    }
}
