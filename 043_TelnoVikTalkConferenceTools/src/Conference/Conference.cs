/*
 * Joins a conference as one participant over a WebRTC user session, sends the caller's audio into
 * it and tracks who else is present. Connect validates the caller's format, builds the session and
 * jitter-buffer mixer, starts the session, and then waits until the session is accepted, the wait
 * is cancelled, or the timeout expires. Acceptance runs OnAccepted, which reads the negotiated
 * formats and builds the input transcoder, so SendAudio only has an effect after that point.
 * Incoming audio RTP is filtered by payload type and passed to the jitter-buffer mixer, while join
 * and leave actions update a participant map keyed by jid. Timeout, session disconnect, a setup
 * failure and the local user leaving all lead to DisposeAsync, which tears down only once.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using SIPSorcery.Net;
using SIPSorceryMedia.Abstractions;
using TelnoVik.Talk.Common.WebRtc.Certificate;
using TelnoVik.Talk.ConferenceTools.Conference.VAD;
using TelnoVik.Talk.ConferenceTools.Extensions;
using TelnoVik.Talk.ConferenceTools.Model;
using TelnoVik.Talk.ConferenceTools.Session;
using TelnoVik.Talk.ConferenceTools.TransferData;
using TelnoVik.Talk.ConferenceTools.TransferData.Decoder;
using TelnoVik.Talk.ConferenceTools.TransferData.Encoder;
using TelnoVik.Talk.ConferenceTools.TransferData.Mixer;
using TelnoVik.Talk.ConferenceTools.TransferData.Transcoding;

namespace TelnoVik.Talk.ConferenceTools.Conference;

public partial class Conference : IConference
{
    private const string DefaultRegion = "kontur";
    /// <summary>
    /// These are the codecs the caller may pass to Connect. Any other parsed codec makes Connect
    /// throw NotSupportedException.
    /// </summary>
    private readonly AudioCodecsEnum[] _supportedAudioCodecs = [AudioCodecsEnum.PCMU, AudioCodecsEnum.OPUS];
    private readonly ICertificateManager _certificateManager;
    /// <summary>
    /// Holds the current participants keyed by jid. Joins add or replace an entry, leaves remove
    /// it, and disposal clears the map.
    /// </summary>
    private readonly ConcurrentDictionary<string, ConferenceParticipant> _participantsMap;
    private readonly ConferenceParticipant _conferenceParticipant;
    private AudioFormat? _audioFormat;
    private readonly string _conferenceId;
    private readonly string _websocketUri;
    private readonly ConferenceOptions _conferenceOptions;
    private readonly TimeSpan _jitterBufferSize;
    private readonly ILogger _logger;
    private IUserWebRtcSession? _userWebRtcSession;
    private AudioTranscoder? _inputAudioTranscoder;
    private JitterBufferMixer? _jitterBufferMixer;
    private VADAnalyzer? _vadAnalyzer;
    private readonly IAudioMixer _audioMixer;
    private readonly EncoderFactory _encoderFactory = new();
    private readonly DecoderFactory _decoderFactory = new();
    private IEncoder? _audioFormatEncoder;
    private AudioFormat _localAudioFormat;
    /// <summary>
    /// This fixed PCMU format is passed with every incoming audio packet to the jitter-buffer
    /// mixer, whatever the remote payload type is.
    /// </summary>
    private readonly AudioFormat _conferenceAudioFormat = new(SDPWellKnownMediaFormatsEnum.PCMU);
    /// <summary>
    /// Maps remote audio formats by payload type and is filled on acceptance. While it is still
    /// null, the payload check in the RTP handler drops nothing.
    /// </summary>
    private ConcurrentDictionary<int, AudioFormat>? _remoteAudioFormatsMap;
    /// <summary>
    /// Set at the start of DisposeAsync, so repeated or re-entrant calls return at once. It also
    /// makes Connect throw after disposal.
    /// </summary>
    private bool _disposed;
    /// <summary>
    /// Created in WaitParticipants. DisposeAsync cancels it to end the wait without raising the
    /// timeout exception.
    /// </summary>
    private CancellationTokenSource? _connectCancellationTokenSource;

    public event Action<uint, byte[]>? OnAudioReady;
    public event Action<uint, int, byte[]>? OnRawVideoReady;
    public event Action? OnDisconnected;
    public event Action<IConference>? OnChangeCountOfParticipants;

    /// <summary>
    /// Throws ObjectDisposedException after disposal and NotSupportedException for codecs other
    /// than PCMU and Opus. The encoder for the caller's format is created before the codec check
    /// runs.
    /// </summary>
    public async Task Connect(AudioFormat audioFormat, TimeSpan waitParticipantsOnJoinTimeout)
    {
        ObjectDisposedException.ThrowIf(_disposed, this);

        _audioFormat = audioFormat.WithParsedCoded();
        _audioFormat.Value.ValidateCodec();
        _audioFormatEncoder = CreateAudioFormatEncoder();

        if (_supportedAudioCodecs.Contains(_audioFormat.Value.Codec) == false)
        {
            throw new NotSupportedException($"Аудио кодек {_audioFormat.Value.Codec} не поддерживается");
        }

        // RunContinuationsAsynchronously stops the awaiting Connect code from running inline
        // inside the OnAccepted handler's SetResult call, so that handler goes straight on to set
        // up transcoding.
        var completionAcceptSource = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);

        var options = new UserSessionOptions
        {
            WebsocketUri = _websocketUri,
            Room = new TalkRoom
            {
                ConferenceId = _conferenceId,
            },
            InitRtcPeerConnectionAction = InitRtcPeerConnectionAction,
            RtcPeerConnectionOptions = new RTCPeerConnectionOptions
            {
                ReceiveVideo = _conferenceOptions.WebRtcOptions.ReceiveVideo,
                SendLocalTracks = _conferenceOptions.WebRtcOptions.SendLocalTracks,
            },
            JitsiUserJid = _conferenceOptions.JitsiUserJid,
        };

        // The session handlers are attached here, before Start, so events raised once the session
        // runs reach this conference.
        InitUserWebRtcSession(options, completionAcceptSource);

        InitJitterBufferMixer();

        await _userWebRtcSession.Start();

        _logger.LogInformation("Ждем подключения участников конференции");
        // Connect returns only after this wait ends. On timeout the wait throws
        // WaitParticipantsOnJoinTimeoutException.
        await WaitParticipants(waitParticipantsOnJoinTimeout, completionAcceptSource);
    }

    /// <summary>
    /// Races acceptance, cancellation and the timeout. Example: with a 30 s timeout and acceptance
    /// at 4 s, it returns at 4 s. With no acceptance, at 30 s it disposes and throws. If
    /// DisposeAsync runs during the wait, it logs and returns normally.
    /// </summary>
    private async Task WaitParticipants(TimeSpan waitParticipantsOnJoinTimeout, TaskCompletionSource completionAcceptSource)
    {
        _connectCancellationTokenSource = new CancellationTokenSource();
        // A delay of -1 never ends on its own and completes only when the token is cancelled.
        // WhenAny does not throw for the cancelled task, so the cancel branch below is reached.
        var cancelDelayTask = Task.Delay(-1, _connectCancellationTokenSource.Token);
        var timeoutDelayTask = Task.Delay(waitParticipantsOnJoinTimeout);
        var completeTask = await Task.WhenAny(completionAcceptSource.Task,
                                              cancelDelayTask,
                                              timeoutDelayTask);
        if (completeTask == timeoutDelayTask)
        {
            // Disposing before throwing tears down the session even if the caller never disposes
            // the conference.
            await DisposeAsync();
            throw new WaitParticipantsOnJoinTimeoutException();
        }

        if (completeTask == cancelDelayTask)
        {
            _logger.LogInformation("Вызов отменен");
        }
    }

    /// <summary>
    /// Builds the payload-type map, the optional voice analyzer and a transcoder from the caller's
    /// format to the negotiated local format. Any failure is logged and disposes the conference;
    /// Connect has already been released by then. Failures include a duplicate FormatID in
    /// ToDictionary and a missing local format, where .Value throws.
    /// </summary>
    private async Task OnAccepted()
    {
        try
        {
            var audioFormat = _userWebRtcSession!.GetAudioFormats();
            _remoteAudioFormatsMap = new ConcurrentDictionary<int, AudioFormat>(audioFormat.Remote.ToDictionary(x => x.FormatID));

            _vadAnalyzer = CreateVadAnalyzerOrDefault(audioFormat);
            _localAudioFormat = audioFormat.Local!.Value;

            _inputAudioTranscoder = new AudioTranscoder(_audioFormat!.Value,
                                                        _localAudioFormat,
                                                        _decoderFactory,
                                                        _encoderFactory,
                                                        _conferenceOptions.AudioTranscoderOptions);
            // Transcoded frames go straight out through the session. The ?. stops sending once
            // disposal has set the session to null.
            _inputAudioTranscoder.OnTranscoded += (frame, data) => { _userWebRtcSession?.SendAudio(frame, data); };

            _logger.LogInformation(
                "Подключились к конференции. Аудио кодек: {audioCodec} {clockRate} {channelCount}",
                _audioFormat.Value.Codec,
                _audioFormat.Value.ClockRate,
                _audioFormat.Value.ChannelCount);
            _logger.LogInformation(
                "Параметры конференции. Размер джиттер буфера {jitterBufferSizeMs} WebRtc: receiveVideo {receiveVideo} sendLocalTracks {sendLocalTracks}  AudioTranscoder: gainFactor {gainFactor} disableTranscodingForSameCodecs {disableTranscodingForSameCodecs}ReceiveAudio: skipPacketsIfNoVoice {skipPacketsIfNoVoice}",
                _conferenceOptions!.JitterBufferSizeMs,
                _conferenceOptions!.WebRtcOptions.ReceiveVideo,
                _conferenceOptions!.WebRtcOptions.SendLocalTracks,
                _conferenceOptions!.AudioTranscoderOptions?.GainFactor,
                _conferenceOptions!.AudioTranscoderOptions?.DisableTranscodingForSameCodecs,
                _conferenceOptions!.ReceiveAudioOptions?.SkipPacketsIfNoVoice
            );
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Возникла ошибка при настройке транскодирования");
            await DisposeAsync();
        }
    }

    /// <summary>
    /// Before acceptance the transcoder is null, so the data is dropped without error. The method
    /// finishes synchronously.
    /// </summary>
    public async Task SendAudio(byte[] data)
    {
        _inputAudioTranscoder?.AddAudio(data);
    }

    public ConferenceParticipant[] GetParticipants()
    {
        return _participantsMap.Values.ToArray();
    }

    /// <summary>
    /// Steps run in this order: set the flag, cancel the pending wait, notify subscribers, clear
    /// participants, dispose the mixer, then dispose the session. The flag is set before any await,
    /// so a session disconnect raised during disposal returns at once here.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        if (_disposed)
            return;

        _disposed = true;

        // Cancelling ends a pending WaitParticipants, so Connect returns instead of waiting out
        // the timeout.
        _connectCancellationTokenSource?.Cancel();
        OnDisconnected?.Invoke();
        _participantsMap.Clear();

        _jitterBufferMixer?.Dispose();

        if (_userWebRtcSession != null)
        {
            await _userWebRtcSession.DisposeAsync();
        }

        _jitterBufferMixer = null;
        _userWebRtcSession = null;
    }

    private void InitUserWebRtcSession(UserSessionOptions options, TaskCompletionSource completionAcceptSource)
    {
        // The session user always gets the fixed default region.
        var sessionUser = _conferenceParticipant.ToSessionUser(DefaultRegion);

        _userWebRtcSession = new UserSession(_certificateManager, sessionUser, options, _logger);
        // Any session disconnect tears down the whole conference.
        _userWebRtcSession.OnDisconnected += async () => { await DisposeAsync(); };
        _userWebRtcSession.OnAccepted += async () =>
                                         {
                                             // SetResult releases Connect before transcoding is
                                             // set up. A second accept on the same source would
                                             // make SetResult throw InvalidOperationException.
                                             completionAcceptSource.SetResult();
                                             await OnAccepted();
                                         };
        _userWebRtcSession.OnSessionUserAction += OnSessionUserAction;
    }

    /// <summary>
    /// Video is forwarded raw as SSRC, payload type and packet bytes only when ReceiveVideo is on;
    /// after that, non-audio packets stop. Audio whose payload type is missing from the remote map
    /// is logged and dropped. The remaining audio goes to the jitter-buffer mixer together with the
    /// analyzer's result.
    /// </summary>
    private void InitRtcPeerConnectionAction(RTCPeerConnection rtc)
    {
        rtc.OnRtpPacketReceived += (endPoint, mediaTypesEnum, rtpPacket) =>
                                   {
                                       if (_conferenceOptions.WebRtcOptions.ReceiveVideo && mediaTypesEnum == SDPMediaTypesEnum.video)
                                       {
                                           OnRawVideoReady?.Invoke(rtpPacket.Header.SyncSource, rtpPacket.Header.PayloadType, rtpPacket.GetBytes());
                                       }

                                       if (mediaTypesEnum != SDPMediaTypesEnum.audio)
                                           return;

                                       // While the map is null, ?. yields null, which is not equal
                                       // to false, so the packet passes through.
                                       if (_remoteAudioFormatsMap?.TryGetValue(rtpPacket.Header.PayloadType, out var _) == false)
                                       {
                                           _logger.LogWarning("В конференции не заригистрирован исчточник {payloadType} {mediaType} {ssrc} {endPoint}",
                                                              rtpPacket.Header.PayloadType,
                                                              mediaTypesEnum,
                                                              rtpPacket.Header.SyncSource,
                                                              endPoint.Address);
                                           return;
                                       }

                                       // This holds the analyzer's IsSilence result, or false when
                                       // no analyzer was built.
                                       var hasVoice = _vadAnalyzer?.IsSilence(rtpPacket) ?? false;
                                       _jitterBufferMixer?.AddRtp(rtpPacket, _conferenceAudioFormat, hasVoice);
                                   };
    }

    /// <summary>
    /// A leave removes the participant and every one of its audio SSRCs from the mixer; a
    /// participant with two audio SSRCs loses both tracks. A leave by the local user also tears
    /// down the conference. A join uses AddOrUpdate, so a repeated jid replaces its entry. The
    /// count event is raised in both cases.
    /// </summary>
    private async Task OnSessionUserAction(SessionUserAction sessionUserAction)
    {
        var jid = sessionUserAction.Jid;

        if (sessionUserAction.DisconnectedInfo != null)
        {
            _participantsMap.TryRemove(jid, out _);

            foreach (var ssrc in sessionUserAction.DisconnectedInfo.AudioSsrcs)
            {
                _jitterBufferMixer?.RemoveTrack(ssrc);
            }

            if (sessionUserAction.IsMe)
            {
                OnDisconnected?.Invoke();
                await DisposeAsync();
            }
        }
        else
        {
            var participant = sessionUserAction.SessionUser.ToConferenceParticipant();
            _participantsMap.AddOrUpdate(jid, _ => participant, (_, _) => participant);
        }

        OnChangeCountOfParticipants?.Invoke(this);
    }

    /// <summary>
    /// Returns an analyzer only when SkipPacketsIfNoVoice is true and the remote header extensions
    /// include the audio-level one. A missing ReceiveAudioOptions counts as false. Otherwise it
    /// returns null, and audio packets are passed on with a false flag.
    /// </summary>
    private VADAnalyzer? CreateVadAnalyzerOrDefault(UserSessionAudioFormats userSessionAudioFormats)
    {
        var skipPacketsIfNoVoice = _conferenceOptions.ReceiveAudioOptions?.SkipPacketsIfNoVoice ?? false;
        var audioLevelIndicationHeader = userSessionAudioFormats.RemoteHeaderExtensions.GetAudioLevelIndicationHeader();

        if (!skipPacketsIfNoVoice || audioLevelIndicationHeader is null)
        {
            return null;
        }

        return new VADAnalyzer(audioLevelIndicationHeader);
    }

    /// <summary>
    /// Mixes one buffer per source, converts the result to 16-bit samples and feeds the
    /// caller-format encoder. Sources with null data are skipped, and empty input or an empty mix
    /// produces nothing. Exceptions are logged and swallowed so they never reach the caller.
    /// </summary>
    private void MixAndEncode(List<(uint Ssrc, byte[] Data)> payloadBySources)
    {
        try
        {
            if (!payloadBySources.Any())
            {
                return;
            }

            var audioPcmData = _audioMixer.MixPcmAudio(payloadBySources.Where(x => x.Data is not null).Select(x => x.Data).ToArray());
            if (audioPcmData.Length == 0)
            {
                return;
            }

            var shorts = AudioUtils.BytesToShorts(audioPcmData);
            // The encoder is assigned in Connect before the session starts.
            _audioFormatEncoder!.AddData(shorts);
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Возникла ошибка при микшировании");
        }
    }
}
