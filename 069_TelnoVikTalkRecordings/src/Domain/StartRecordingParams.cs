/*
 * Gathers and normalizes the inputs for starting a conference recording in one object. The
 * constructor copies its arguments and normalizes the streaming URL before choosing a default
 * screen size from it. TicketId, AudioRecording and StreamKey can also be set by object
 * initializers after construction.
 */
using System;

using TelnoVik.Talk.Rooms.Utils;
using TelnoVik.Talk.Broadcasting.Domain;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Recordings.Domain;

public class StartRecordingParams
{
    public StartRecordingParams(
        UserDomain domain,
        ConferenceRoom conferenceRoom,
        string title, 
        string description, 
        User initiator,
        UserRef[] moderators, 
        string streamingUrl, 
        bool enableStreamingRecording, 
        ConferenceRecordingParticipant[] participants,
        User creator,
        string? conferenceKey = null,
        bool isAutoRecording = false,
        string? streamKey = null,
        DisplayResolution? resolution = null,
        string? traceId = null,
        ConferenceRecordingContentType contentType = ConferenceRecordingContentType.Video,
        bool immutable = false
    )
    {
        Domain = domain;
        ConferenceRoom = conferenceRoom;
        Title = title;
        Initiator = initiator;
        Moderators = moderators;
        // This must run before RecordingScreenSize below, which reads the normalized StreamingUrl;
        // an invalid address throws ArgumentException and aborts construction.
        StreamingUrl = ParseStreamingUrl(streamingUrl);
        EnableStreamingRecording = enableStreamingRecording;
        Participants = participants;
        Creator = creator;
        Immutable = immutable;
        
        Description = description;
        ConferenceKey = conferenceKey;
        IsAutoRecording = isAutoRecording;

        StreamKey = streamKey;
        ContentType = contentType;
        
        // An explicit resolution wins; otherwise a null or empty StreamingUrl gives WxgaPlusPlus
        // and any other URL gives FullHd. Example: resolution null and streamingUrl "" gives
        // WxgaPlusPlus.
        RecordingScreenSize = resolution != null
            ? resolution.Value
            : string.IsNullOrEmpty(StreamingUrl) ? DisplayResolutions.WxgaPlusPlus : DisplayResolutions.FullHd;
        
        TraceId = traceId;
    }

    public DisplayResolution RecordingScreenSize { get; }
    public UserDomain Domain { get; }
    public ConferenceRoom ConferenceRoom { get; }
    public string? ConferenceKey { get; }
    public bool IsAutoRecording { get; }
    public string? TicketId { get; init; }
    public string Title { get; }
    public User Initiator { get; }
    public UserRef[] Moderators { get; }
    public string? StreamingUrl { get; }
    public bool EnableStreamingRecording { get; }
    public string? Description { get; }
    /// <summary>
    /// Only the constructor assigns this.
    /// </summary>
    public ConferenceRecordingContentType ContentType { get; private set; }
    public ConferenceRecordingParticipant[] Participants { get; }
    public bool AudioRecording { get; init; }
    public string? StreamKey { get; init; }
    public bool Immutable { get; }
    public User Creator { get; }

    private static string? ParseStreamingUrl(string? streamingUrl)
    {
        // Null or empty input yields null rather than an exception.
        if (string.IsNullOrEmpty(streamingUrl))
            return null;

        try
        {
            // Uri rejects relative addresses; AbsoluteUri returns the canonical form, with scheme
            // and host lowercased.
            var uri = new Uri(streamingUrl);
            return uri.AbsoluteUri;
        }
        catch (Exception e)
        {
            // Any parse failure is rewrapped as ArgumentException, keeping the original as the
            // inner exception.
            throw new ArgumentException("Некорректный адрес трансляции", e);
        }
    }

    public string? TraceId { get; }
}
