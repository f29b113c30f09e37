/*
 * Contract for the user's WebRTC session. Conference subscribes to its events and calls Start,
 * then after OnAccepted it reads the negotiated formats and sends audio.
 */
using System;
using System.Threading.Tasks;

namespace TelnoVik.Talk.ConferenceTools.Session;

public interface IUserWebRtcSession : IAsyncDisposable
{
    Task<bool> Start(int timeout);
    Task Start();
    Task Stop();
    void SendAudio(uint durationRtpUnits, byte[] sample);
    void UpdateUser(SessionUser sessionUser);
    UserSessionAudioFormats GetAudioFormats();

    event Func<Task> OnSignIn;
    event Func<Task> OnAccepted;
    event Func<Task> OnDisconnected;
    event Func<SessionUserAction, Task> OnSessionUserAction;
}
