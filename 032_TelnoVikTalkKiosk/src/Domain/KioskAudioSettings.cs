/*
 * Holds a kiosk's audio options, where Agc, Ns and StartMuted may be left unset as null. Create is
 * the public way to build one and clamps the speaker volume. UpdatePreferred can later swap the
 * preferred mic and speaker.
 */
namespace TelnoVik.Talk.Kiosk.Domain;

public class KioskAudioSettings
{
    public static KioskAudioSettings Create(bool? agc = null, bool? ns = null, bool? startMuted = null, float defaultSpeakerVolume = 1, KioskDevice? preferredMic = null, KioskDevice? preferredSpeaker = null)
    {
        return new KioskAudioSettings
            {
                Agc = agc,
                Ns = ns,
                StartMuted = startMuted,
                DefaultSpeakerVolume = Math.Clamp(defaultSpeakerVolume, 0, 1),
                PreferredMic = preferredMic,
                PreferredSpeaker = preferredSpeaker
            };
    }

    internal KioskAudioSettings()
    {
    }

    public bool? Agc { get; private set; }
    public bool? Ns { get; private set; }
    public bool? StartMuted { get; private set; }

    public float DefaultSpeakerVolume { get; private set; }

    public KioskDevice? PreferredMic { get; private set; }
    public KioskDevice? PreferredSpeaker { get; private set; }

    /// <summary>
    /// Overwrites both devices together; passing null for one clears it.
    /// </summary>
    internal void UpdatePreferred(KioskDevice? preferredMic, KioskDevice? preferredSpeaker)
    {
        PreferredMic = preferredMic;
        PreferredSpeaker = preferredSpeaker;
    }
}
