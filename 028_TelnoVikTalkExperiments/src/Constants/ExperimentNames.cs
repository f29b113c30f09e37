/*
 * Holds the experiment names that callers pass to IExperimentService; each value equals its
 * constant's identifier through nameof, and ExperimentService matches it against the stored Name
 * with ordinal, case-sensitive equality, as UserExperiments.Has does. A constant here has no
 * effect until a document with the same Name exists in the experiments collection.
 */
namespace TelnoVik.Talk.Experiments.Constants;

public static class ExperimentNames
{
    /// <summary>
    /// Because the value is taken from the identifier, renaming a constant changes the string and
    /// stops it matching existing documents; const values are also copied into calling assemblies
    /// at build time, so those must be rebuilt after a change.
    /// </summary>
    public const string CalendarEventTimer = nameof(CalendarEventTimer);
    public const string ArtifactsEntryPoint = nameof(ArtifactsEntryPoint);
    public const string WelcomeTrial = nameof(WelcomeTrial);
    /// <summary>
    /// Each Enabled and Disabled pair is two separate names, so each needs its own document and its
    /// own rules.
    /// </summary>
    public const string WhiteboardLinkAccessEnabled = nameof(WhiteboardLinkAccessEnabled);
    public const string WhiteboardLinkAccessDisabled = nameof(WhiteboardLinkAccessDisabled);
    public const string RecordingNotificationEnabled = nameof(RecordingNotificationEnabled);
    public const string RecordingNotificationDisabled = nameof(RecordingNotificationDisabled);
    public const string EnableSendingPresenceEvents = nameof(EnableSendingPresenceEvents);
    public const string EnableReceivingPresenceEvents = nameof(EnableReceivingPresenceEvents);
    public const string EnableSaveReceivedPresenceEvents = nameof(EnableSaveReceivedPresenceEvents);
    public const string WhiteboardNewNavigation = nameof(WhiteboardNewNavigation);
    public const string SignaLink = nameof(SignaLink);
    public const string UseJwtAuth = nameof(UseJwtAuth);
    public const string SignaLinkWebinar = nameof(SignaLinkWebinar);
    public const string QualificationRequired = nameof(QualificationRequired);
    public const string WhiteboardsRecommendation = nameof(WhiteboardsRecommendation);
    public const string LimitedConferenceTime = nameof(LimitedConferenceTime);
    public const string UsersGroupsEnabled = nameof(UsersGroupsEnabled);
    public const string TopicsRoleModel = nameof(TopicsRoleModel);
    public const string TriggerBanner = nameof(TriggerBanner);
    public const string MeetingTitlePriority = nameof(MeetingTitlePriority);
    public const string CheckRecordingsFreeSpace = nameof(CheckRecordingsFreeSpace);
    public const string EnableNativeMobileConferencing = nameof(EnableNativeMobileConferencing);
    public const string KStoreClientTypeSelection = nameof(KStoreClientTypeSelection);
    public const string McuUseWayland = nameof(McuUseWayland);
    public const string TopicsToMessengerIntegration = nameof(TopicsToMessengerIntegration);
    public const string RecurrentPayment = nameof(RecurrentPayment);
    public const string WhiteboardTableTool = nameof(WhiteboardTableTool);
    public const string TrialProspectiveSale = nameof(TrialProspectiveSale);
}
