/*
 * Contract for a joined conference. Connect waits for acceptance and SendAudio then pushes audio.
 * The events report media, disconnection and changes in participant count.
 */
using System;
using System.Threading.Tasks;
using SIPSorceryMedia.Abstractions;

namespace TelnoVik.Talk.ConferenceTools.Conference;

public interface IConference : IAsyncDisposable
{
    Task Connect(AudioFormat audioFormat, TimeSpan waitParticipantsOnJoinTimeout);
    Task SendAudio(byte[] data);
    ConferenceParticipant[] GetParticipants();
    event Action<uint, byte[]> OnAudioReady;
    event Action<uint, int, byte[]> OnRawVideoReady;
    event Action OnDisconnected;
    event Action<IConference> OnChangeCountOfParticipants;
}
