/*
 * Holds one tariff's feature switches and limits as a record. Booleans turn features on or off,
 * integers cap counts, sizes and durations, and the nullable numbers can be left without any
 * value. A property left out of an object initializer keeps its default of false, 0 or null.
 * Because it is a record, two instances are equal when every property matches, and a with
 * expression copies one with chosen properties replaced. Most properties are init-only, but most
 * of the timer, webinar and broadcast values have setters.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.Domain;

public record TariffFeatures
{
    /// <summary>
    /// Unlike the nullable limits below it, this cap always holds a number; if it is not
    /// initialized it is 0 rather than null.
    /// </summary>
    public int   MaxConferenceUsersCount      { get; init; }
    public int?  MaxConferencesCount          { get; init; }
    public int?  MaxRecordingThreadCount      { get; init; }
    public int?  MaxAllConferencesUsersCount  { get; init; }
    public int?  MaxRecordingsSize            { get; init; }
    public bool  IncludeTranscribing          { get; init; }
    public bool  IncludeSummarization         { get; init; }
    public bool  IncludeSummarizationProtocol { get; init; }
    public bool  IncludeApplications          { get; init; }
    public bool  IncludeCalendar              { get; init; }
    /// <summary>
    /// Non-nullable, unlike LocalRecordingMaxDurationMinutes further down, so an unset value reads
    /// as 0 minutes and not as null.
    /// </summary>
    public int   MaxRecordingDurationMinutes  { get; init; }
    public bool  IncludeChat                  { get; init; }
    public bool  IncludeSip                   { get; init; }
    public bool  IncludeCalls                 { get; init; }
    public bool  IncludeDomainBranding        { get; init; }
    public bool  IncludeSimultaneousTranslation         { get; init; }
    public int?  MaxAdditionalCalendarServices { get; init; }
    public bool  IncludeMultiScreenSharing    { get; init; }
    public bool  IncludeSessionHalls          { get; init; }
    public bool  IncludeAnonymousDisabling    { get; init; }
    public bool  IncludeDomainReport          { get; init; }
    public bool  IncludePolls                 { get; init; }
    public bool  IncludeChangeDomainName      { get; init; }
    public bool  IncludePersonalCustomVirtualBackgrounds { get; init; }
    public bool  IncludeAutoMeetingRecording  { get; init; }
    public bool  IncludeExternalStreaming     { get; init; }
    public bool  Include4KConferencing         { get; init; }
    public bool  Include4KScreenSharing        { get; init; }
    public bool  IncludeCloudRecording        { get; init; }
    public int?  LocalRecordingMaxDurationMinutes { get; init; }
    public bool  IncludeExternalCalendars     { get; init; }
    public bool  IncludeRemoteControl         { get; init; }
    public bool  IncludeFederations           { get; init; }
    public bool  IncludeFederationsCreate     { get; init; }
    public bool  IncludePresentations         { get; init; }
    /// <summary>
    /// Measured in megabytes; it stays null when an initializer does not supply it.
    /// </summary>
    public int?  PresentationsStorageSizeMb   { get; init; }
    /// <summary>
    /// From here on, most timer, webinar and broadcast values use set instead of init, so code that
    /// holds an instance can change them after creation. Such a change also changes what the
    /// record's Equals and GetHashCode return, which matters when an instance is stored in a hash
    /// set or used as a dictionary key.
    /// </summary>
    public bool  IncludeTimer                 { get; set; }
    public bool  IncludeWebinar               { get; set; }
    public int   WebinarMaxStreamsCount       { get; set; }
    public int   WebinarMaxSpeakersCount      { get; set; }
    public int   WebinarMaxViewersPerStream   { get; set; }
    public bool  WebinarEnabledApi            { get; set; }
    public bool  WebinarEnabledLandings       { get; set; }
    public bool  WebinarEnabledColdEmails     { get; set; }
    public int   WebinarMaxColdEmailsPerTariff { get; set; }
    public bool  WebinarEnabledPostMailing     { get; set; }
    public bool  WebinarFeatureEnabledBroadcasts     { get; set; }
    public bool  WebinarFeatureEnabledRtmpBroadcasts { get; set; }
    public bool  WebinarFeatureEnabledWebinars       { get; set; }
    /// <summary>
    /// This webinar presentations pair is init-only, unlike the webinar settings on either side of
    /// it, so it can only be given when the instance is built or through a with expression.
    /// </summary>
    public bool  WebinarIncludePresentations         { get; init; }
    public int?  WebinarPresentationsStorageSizeMb   { get; init; }
    public bool  IncludeBroadcast             { get; set; }
    public int   BroadcastMaxStreamsCount     { get; set; }
    public int   BroadcastMaxSpeakersCount    { get; set; }
    public int   BroadcastMaxViewersPerStream { get; set; }
    public bool  BroadcastEnabledApi          { get; set; }
    public bool  BroadcastEnabledLandings     { get; set; }
    public bool  BroadcastEnabledColdEmails   { get; set; }
    public int   BroadcastMaxColdEmailsPerTariff { get; set; }
    public bool  BroadcastEnabledPostMailing   { get; set; }
    /// <summary>
    /// The broadcast presentations pair is likewise init-only among settable broadcast fields.
    /// </summary>
    public bool  BroadcastIncludePresentations { get; init; }
    public int?  BroadcastPresentationsStorageSizeMb { get; init; }
    public bool  BroadcastFeatureEnabledBroadcasts   { get; set; }
    public bool  BroadcastFeatureEnabledRtmpBroadcasts { get; set; }
    public bool  BroadcastFeatureEnabledWebinars       { get; set; }
    public bool  IncludeNeuralNetworkVirtualBackgrounds { get; init; }
    public bool  IncludeBeautification        { get; init; }
    public bool  IncludeUserAttributesMasking { get; init; }
    public bool  IncludeDetectCustomExternalVcs { get; init; }
    public bool  IncludeWebhooks              { get; init; }
    /// <summary>
    /// A non-nullable count, so it reads 0 when not initialized, regardless of IncludeWebhooks.
    /// </summary>
    public int   MaxWebhooksCount             { get; init; }
    public bool  IncludeGrouping              { get; init; }
    public bool  IncludeUsersGroups           { get; init; }
    public bool  IncludeChatToMessengerIntegration { get; init; }
    public bool  IncludeExternalUploads       { get; init; }
    /// <summary>
    /// Whiteboards granted per conference (per user of all conferences on "corporate"); unset counts as 0.
    /// </summary>
    public double? WhiteboardsPerConferenceMultiplier { get; init; }
    /// <summary>
    /// Stored as a double rather than an integer, so fractional multipliers are possible; like the
    /// per-conference multiplier, it stays null when not set.
    /// </summary>
    public double? WhiteboardsPerAllConferencesUsersMultiplier { get; init; }
}
