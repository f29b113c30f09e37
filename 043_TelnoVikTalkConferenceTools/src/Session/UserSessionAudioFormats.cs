/*
 * Holds a peer connection's audio formats: the chosen local format, the remote formats, and remote
 * RTP header extensions keyed by integer.
 */
using System.Diagnostics.CodeAnalysis;
using SIPSorcery.net.RTP;
using SIPSorceryMedia.Abstractions;

namespace TelnoVik.Talk.ConferenceTools.Session;

public class UserSessionAudioFormats
{
    [SuppressMessage("ReSharper", "CollectionNeverUpdated.Global")]
    public Dictionary<int, RTPHeaderExtension>? RemoteHeaderExtensions { get; set; } = new();

    public AudioFormat? Local { get; set; }

    public AudioFormat[] Remote { get; set; } = Array.Empty<AudioFormat>();
}
