/*
 * Room entity stored as a MongoDB BSON document; properties marked BsonIgnore are computed on read
 * and never saved. New rooms come from CreateNew, which sets all three input policies to None, or
 * from Create, which passes every setting to the full constructor. Both paths stamp Created with
 * the current UTC time. Mutators keep paired fields in step: SetPinCode and RemovePinCode also
 * switch SecurityType, SetSipNumber turns SIP on, and SetAnonymousAccess updates its modified date
 * only on a real change. Moderator and session hall arrays are replaced by fresh arrays rather
 * than edited in place.
 */
using System.Diagnostics.CodeAnalysis;

using Backyard.Data;

using MongoDB.Bson.Serialization.Attributes;

using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Attributes;
using TelnoVik.Talk.Platform.Users.Domain.Masking;
using TelnoVik.Talk.Rooms.Entities.ChatChannels;
using TelnoVik.Talk.Rooms.Translation.Entities;

namespace TelnoVik.Talk.Rooms.Entities;

public class Room : IHasPrimaryKey<string>
{
    /// <summary>
    /// Sets nothing, so every property keeps its default until the deserializer fills it.
    /// </summary>
    [UsedAsBsonConstructor]
    private Room()
    {
    }

    /// <summary>
    /// Chains to the short constructor first, so DomainId, RoomName, the policies, Title and
    /// Created are set before the rest. SecurityType and PinCode are stored exactly as passed, and
    /// the two are not tied together the way SetPinCode ties them.
    /// </summary>
    private Room(
        string domainId, string roomName, string? title, string? description, DateTime? anonymousAccessExpirationDate, DateTime? anonymousAccessModifiedDate, InputPolicy audioPolicy, InputPolicy videoPolicy, InputPolicy screenSharePolicy,
        RoomSecurityType securityType, RoomModerator[] moderators, string? pinCode = null, bool enableSessionHall = false, bool disableHallsMoves = false, SessionHall[]? sessionHalls = null, bool enableLobby = false, string? id = null, bool showSpeakerInfo = false, bool soundpadEnabled = false, bool disableVirtualBackgrounds = false, MaskingSettings? maskingSettings = null, bool? autoRunDeepFakeDetection = null)
        : this(domainId, roomName, audioPolicy, videoPolicy, screenSharePolicy, title)
    {
        Description = description;
        AnonymousAccessExpirationDate = anonymousAccessExpirationDate;
        AnonymousAccessModifiedDate = anonymousAccessModifiedDate;
        Moderators = moderators;
        SecurityType = securityType;
        PinCode = pinCode;
        SessionHalls = sessionHalls;
        EnableSessionHall = enableSessionHall;
        DisableHallsMoves = disableHallsMoves;
        EnableLobby = enableLobby;
        Id = id;
        ShowSpeakerInfo = showSpeakerInfo;
        SoundpadEnabled = soundpadEnabled;
        DisableVirtualBackgrounds = disableVirtualBackgrounds;
        MaskingSettings = maskingSettings;
        AutoRunDeepFakeDetection = autoRunDeepFakeDetection;
    }

    /// <summary>
    /// Modified is left at its default here and is set nowhere in this class.
    /// </summary>
    private Room(string domainId, string roomName, InputPolicy audioPolicy, InputPolicy videoPolicy, InputPolicy screenSharePolicy, string? title = null)
    {
        DomainId = domainId;
        AudioPolicy = audioPolicy;
        VideoPolicy = videoPolicy;
        ScreenSharePolicy = screenSharePolicy;
        RoomName = roomName;
        Created = DateTime.UtcNow;
        Title = title;
    }

    public string RoomName { get; private set; }
    public string DomainId { get; private set; }

    public string? Title { get; private set; }

    public string? Description { get; private set; }

    public string? PinCode { get; private set; }

    public bool EnableLobby { get; set; }
    public RoomSecurityType SecurityType { get; private set; }
    public RoomModerator[]? Moderators { get; private set; }
    public Owner? CreatedBy { get; private set; }
    public DateTime Created { get; private set; }
    public Owner? ModifiedBy { get; private set; }
    public DateTime Modified { get; private set; }
    public DateTime? AnonymousAccessExpirationDate { get; private set; }
    public DateTime? AnonymousAccessModifiedDate { get; private set; }
    public bool EnableSessionHall { get; private set; }
    public bool DisableHallsMoves { get; private set; }
    public SessionHall[]? SessionHalls { get; set; }
    public InputPolicy AudioPolicy { get; set; }
    public InputPolicy VideoPolicy { get; set; }
    public InputPolicy ScreenSharePolicy { get; set; }
    public string? Id { get; internal set; }
    public string? SipNumber { get; private set; }
    /// <summary>
    /// Because this flag can be set directly, IsSipEnabled also requires SipNumber before it
    /// reports SIP as on.
    /// </summary>
    public bool SipEnabled { get; set; }

    public string? StreamKey { get; set; }

    /// <summary>
    /// True for any non-empty StreamKey.
    /// </summary>
    [BsonIgnore]
    public bool IsStream => !string.IsNullOrEmpty(StreamKey);

    public SimultaneousTranslation? SimultaneousTranslation { get; set; }

    public ChatChannelRoomsSettings? ChatChannelSettings { get; set; }

    public bool DisableVirtualBackgrounds { get; set; }

    /// <summary>
    /// Follows PinCode only. SecurityType is not checked, so the two can disagree on rooms built
    /// through Create.
    /// </summary>
    [BsonIgnore]
    public bool PinEnabled => !string.IsNullOrEmpty(PinCode);

    /// <summary>
    /// True while Id is null or empty. Id has an internal setter, so only code in this assembly can
    /// change it after construction.
    /// </summary>
    [BsonIgnore]
    public bool IsInMemoryRoom => string.IsNullOrEmpty(Id);

    public bool ShowSpeakerInfo { get; set; }
    public bool SoundpadEnabled { get; set; }
    public MaskingSettings? MaskingSettings { get; set; }

    public bool? AutoRunDeepFakeDetection { get; set; }

    public string[]? AiScenarioIds { get; private set; }

    /// <summary>
    /// Produces a room with no title, no moderators and SecurityType None.
    /// </summary>
    public static Room CreateNew(string domainId, string roomName)
    {
        return new(domainId, roomName, InputPolicy.None, InputPolicy.None, InputPolicy.None);
    }

    public static Room CreateNew(string domainId, string roomName, string title)
    {
        return new(domainId, roomName, InputPolicy.None, InputPolicy.None, InputPolicy.None, title);
    }

    public void AddCreateBy(Owner createBy)
    {
        CreatedBy = createBy;
    }

    /// <summary>
    /// Setting the code and SecurityType together keeps PinEnabled and SecurityType in agreement; a
    /// null or empty code throws before either field changes.
    /// </summary>
    public void SetPinCode(string pinCode)
    {
        if (string.IsNullOrEmpty(pinCode))
            throw new ArgumentException("pinCode");

        PinCode = pinCode;
        SecurityType = RoomSecurityType.PinCode;
    }

    /// <summary>
    /// Clears the code and resets SecurityType to None, whatever its value was before.
    /// </summary>
    public void RemovePinCode()
    {
        PinCode = null;
        SecurityType = RoomSecurityType.None;
    }

    /// <summary>
    /// SipEnabled becomes true even for an empty number, but IsSipEnabled still returns false in
    /// that case.
    /// </summary>
    public void SetSipNumber(string sipNumber)
    {
        SipNumber = sipNumber;
        SipEnabled = true;
    }

    /// <summary>
    /// SipNumber is kept, so setting SipEnabled back to true restores SIP without a new number.
    /// </summary>
    public void DisableSip()
    {
        SipEnabled = false;
    }

    public bool IsSipEnabled()
    {
        return SipEnabled && !string.IsNullOrEmpty(SipNumber);
    }

    public void DeleteMaskingSettings()
    {
        MaskingSettings = null;
    }

    /// <summary>
    /// Named expirationAccessAnonymous here; it becomes AnonymousAccessExpirationDate.
    /// anonymousAccessModifiedDate is stored as given and is not stamped, unlike
    /// SetAnonymousAccess.
    /// </summary>
    public static Room Create(
        string domainId, string roomName, string? title, string? description, DateTime? expirationAccessAnonymous, InputPolicy audioPolicy, InputPolicy videoPolicy, InputPolicy screenSharePolicy, RoomModerator[] moderators,
        RoomSecurityType securityType = RoomSecurityType.None, string? pinCode = null, bool enableSessionHall = false, bool disableHallsMoves = false, SessionHall[]? sessionHalls = null,
        bool enableLobby = false, string? id = null, DateTime? anonymousAccessModifiedDate = null, bool showSpeakerInfo = false, bool soundpadEnabled = false, bool disableVirtualBackgrounds = false,
        MaskingSettings? maskingSettings = null, bool? autoRunDeepFakeDetection = null)
    {
        return new(domainId, roomName, title, description, expirationAccessAnonymous, anonymousAccessModifiedDate, audioPolicy, videoPolicy, screenSharePolicy, securityType, moderators, pinCode, enableSessionHall,
                   disableHallsMoves, sessionHalls, enableLobby, id, showSpeakerInfo, soundpadEnabled, disableVirtualBackgrounds, maskingSettings, autoRunDeepFakeDetection);
    }

    /// <summary>
    /// Contains uses RoomModerator.Equals, which compares UserKey and AnonymousId only. The list
    /// grows as items are added, so duplicates within the input are skipped too. For example,
    /// existing [A] plus input [A, B, B] gives [A, B]. A null Moderators starts from an empty list.
    /// </summary>
    public void AppendModerators(params RoomModerator[] moderators)
    {
        var moderatorsList = Moderators?.ToList() ?? new List<RoomModerator>();
        foreach (var moderator in moderators)
            if (!moderatorsList.Contains(moderator))
                moderatorsList.Add(moderator);

        Moderators = moderatorsList.ToArray();
    }

    public void RemoveModerator(RoomModerator moderator)
    {
        // A null or empty array is returned from unchanged, so null stays null.
        if (Moderators?.Any() != true) return;

        var moderatorList = Moderators.ToList();
        // List.Remove drops only the first equal entry; an unknown moderator leaves the contents
        // as they were.
        moderatorList.Remove(moderator);
        Moderators = moderatorList.ToArray();
    }

    public void RemoveSessionHall(string sessionHallId)
    {
        // Keeps every hall whose Id differs. A null SessionHalls becomes an empty array rather
        // than staying null.
        var sessionHalls = SessionHalls?.Where(x => x.Id != sessionHallId).ToList() ?? new List<SessionHall>();
        SessionHalls = sessionHalls.ToArray();
    }

    public void SetAiScenarios(string[]? scenarioIds)
    {
        AiScenarioIds = scenarioIds;
    }

    /// <summary>
    /// Re-sending the current value keeps the old modified date. A change from a date to null also
    /// counts and stamps the time. For example, going from null to a date sets both fields, and
    /// repeating that date changes neither.
    /// </summary>
    public void SetAnonymousAccess(DateTime? dateTime)
    {
        if (dateTime != AnonymousAccessExpirationDate)
        {
            AnonymousAccessExpirationDate = dateTime;
            AnonymousAccessModifiedDate = DateTime.UtcNow;
        }
    }
}
