/*
 * Action names sent as the action part of a metric event, split into a top-level set and nested
 * classes. Only the top-level constants that appear in MetricsExtensions.GetPrefix can go through
 * MetricsParameters.CreateMetric. Every other value here makes that method throw
 * ArgumentOutOfRangeException and can reach an event only through Metric.Create with an explicit
 * prefix. Values repeat across nested classes, so an action string alone does not identify its
 * group.
 */
namespace TelnoVik.Talk.Metrics.Enums;

public static class MetricAction
{
    // ========================= Room

    public const string SetPinCode                  = "setPinCode";
    /// <summary>
    /// SetEnableLobby, SetAnonymousAccess and SetPinCode all map to the "settings" prefix in
    /// GetPrefix.
    /// </summary>
    public const string SetEnableLobby              = "setEnableLobby";
    public const string SetAnonymousAccess          = "setAnonymousAccess";
    /// <summary>
    /// CreateRoom and CreateRecentRoom share the "createRoom" prefix, so events from the two differ
    /// only in their action.
    /// </summary>
    public const string CreateRoom                  = "createRoom";
    public const string CreateRecentRoom            = "createRecentRoom";
    /// <summary>
    /// The three calendar actions map to the "meeting" prefix.
    /// </summary>
    public const string AddCalendarEventOnApi       = "addCalendarEventOnApi";
    public const string EditCalendarEventOnApi      = "editCalendarEventOnApi";
    public const string CancelCalendarEventOnApi    = "cancelCalendarEventOnApi";

    // ========================= Actions

    public const string IncomingSipCall = "incomingSipCall";
    /// <summary>
    /// DomainsInfo has no GetPrefix case, while IncomingSipCall, just above, maps to "sip".
    /// </summary>
    public const string DomainsInfo     = "domainsInfo";

    /// <summary>
    /// ChatMessages, QuestionSetAnswered, ChatPrivateMessages and Recordings have no GetPrefix
    /// case, so CreateMetric throws for them.
    /// </summary>
    public const string ChatMessages             = "chatMessages";
    public const string QuestionSetAnswered      = "questionSetAnswered";
    public const string ChatPrivateMessages      = "chatPrivateMessages";
    public const string Recordings               = "recordings";
    /// <summary>
    /// All eight poll and vote actions from here through EditPoll map to the "poll" prefix.
    /// </summary>
    public const string CreatePoll               = "createPoll";
    public const string CompletePoll             = "completePoll";
    public const string PublishPoll              = "publishPoll";
    public const string AddVote                  = "addVote";
    public const string RetractVote              = "retractVote";
    public const string RemovePoll               = "removePoll";
    public const string RemoveAllPoll            = "removeAllPoll";
    public const string EditPoll                 = "editPoll";
    /// <summary>
    /// Streams has no GetPrefix case.
    /// </summary>
    public const string Streams                  = "streams";
    /// <summary>
    /// Both kiosk status actions map to the "kiosk" prefix.
    /// </summary>
    public const string KioskChangeStatus        = "kioskChangeStatus";
    public const string KioskGadgetChangeStatus  = "kioskGadgetChangeStatus";

    /// <summary>
    /// CreateRoomStatisticsReport maps to "room", together with UpdateMaskingSettings and
    /// UpdateRoomTemplate below.
    /// </summary>
    public const string CreateRoomStatisticsReport   = "createRoomStatisticsReport";
    /// <summary>
    /// ApiRequest maps to "application", and GetConferenceFullInfo maps to "conference".
    /// </summary>
    public const string ApiRequest                   = "apiRequest";
    public const string GetConferenceFullInfo        = "getConferenceFullInfo";
    /// <summary>
    /// ConferenceFinished, InRowMeeting, Register and ActivateFeature have no GetPrefix case.
    /// </summary>
    public const string ConferenceFinished           = "conferenceFinished";
    public const string InRowMeeting                 = "inRowMeeting";
    /// <summary>
    /// UpdateSoundpad maps to "settings", not "room", alongside the Room-section setters.
    /// </summary>
    public const string UpdateSoundpad               = "updateSoundpad";
    public const string Register                     = "Register";
    public const string UpdateMaskingSettings        = "updateMaskingSettings";
    public const string ActivateFeature              = "activateFeature";
    public const string UpdateRoomTemplate           = "updateRoomTemplate";

    // ========================= Pages

    public static class Conference
    {
        /// <summary>
        /// The nested class name is not part of the value, so MetricAction.Conference.HandRaise is
        /// sent as plain "handRaise".
        /// </summary>
        public const string HandRaise             = "handRaise";
        public const string CameraStateChanged    = "cameraStateChanged";
        public const string MicStateChanged       = "micStateChanged";
        public const string ScreenShareStateChanged = "screenShareStateChanged";
    }

    public static class Dashboard
    {
        public const string EditUserProfileProperties = "editUserProfileProperties";
        public const string InviteParticipant         = "inviteParticipant";
    }

    public static class DeepfakeDetection
    {
        public const string ShowBalance = "showBalance";
    }

    public static class Dlp
    {
        public const string SettingsChanged = "settingsChanged";
        public const string Enabled         = "enabled";
        public const string Disabled        = "disabled";
    }

    public static class EntranceToRoom
    {
        public const string GotoRoom  = "gotoRoom";
        public const string LeaveRoom = "leaveRoom";
    }

    public static class Federations
    {
        public const string ChangeStatus = "changeStatus";
    }

    public static class Files
    {
        public const string PresentationUploaded = "presentationUploaded";
    }

    public static class MiroImport
    {
        public const string OpenImportDialog       = "openImportDialog";
        public const string AcceptImportInformation = "acceptImportInformation";
        public const string StartImport            = "startImport";
        public const string DeleteFailedMiroImport = "deleteFailedMiroImport";
        public const string EndImports             = "endImports";
        /// <summary>
        /// This has the same value as Whiteboards.ListOpen, so events for the two can be told apart
        /// only by a differing prefix.
        /// </summary>
        public const string ListOpen               = "listOpen";
        public const string ShowBanner             = "showBanner";
        public const string CloseBanner            = "closeBanner";
        public const string OpenSurvey             = "openSurvey";
    }

    public static class RecordingPage
    {
        public const string DownloadRecordingButtonClick = "downloadRecordingButtonClick";
        public const string CopyLinkButtonClick          = "copyLinkButtonClick";
        public const string Opened                       = "opened";
        public const string Download                     = "download";
    }

    public static class RecordingPageVideoPlayer
    {
        public const string Play  = "play";
        public const string Pause = "pause";
    }

    public static class Roles
    {
        public const string CreateDomainRole  = "createDomainRole";
        public const string UpdateDomainRole  = "updateDomainRole";
        public const string DeleteDomainRole  = "deleteDomainRole";
        public const string AddRole           = "addRole";
        public const string RemoveRole        = "removeRole";
    }

    public static class Settings
    {
        public const string EditProfile = "editProfile";
    }

    public static class Soundpad
    {
        public const string Load   = "load";
        public const string Delete = "delete";
        public const string Edit   = "edit";
    }

    public static class Whiteboards
    {
        public const string ListOpen                 = "listOpen";
        public const string ModalOpen                = "modalOpen";
        public const string ModalError               = "modalError";
        public const string ModalClose               = "modalClose";
        public const string ListOpenInConference     = "listOpenInConference";
        public const string OpenInConference         = "openInConference";
        public const string CreateInConference       = "createInConference";
        public const string OpenInConferenceError    = "openInConferenceError";
        public const string CloseInConference        = "closeInConference";
        public const string ConferenceEndClose       = "conferenceEndClose";
        public const string AddEditor                = "addEditor";
        public const string DeleteEditor             = "deleteEditor";
        public const string MakePrivate              = "makePrivate";
        public const string CreateInArtifacts        = "createInArtifacts";
        public const string Rename                   = "rename";
        public const string Copy                     = "copy";
        public const string CopyLink                 = "copyLink";
        /// <summary>
        /// This has the same value as Soundpad.Delete, so the action string alone cannot
        /// distinguish the two.
        /// </summary>
        public const string Delete                   = "delete";
        public const string OpenAdminPanel           = "openAdminPanel";
        public const string AccessSettingsUserSearch = "accessSettingsUserSearch";
        public const string AccessLink               = "accessLink";
        public const string AccessSettingsCopyLink   = "accessSettingsCopyLink";
        public const string HideFromList             = "hideFromList";
    }
}
