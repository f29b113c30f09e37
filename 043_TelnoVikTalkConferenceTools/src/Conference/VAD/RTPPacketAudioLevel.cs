/*
 * Holds the decoded voice flag, a level from 0 (quietest) to 127, and whether that level is 0.
 */
namespace TelnoVik.Talk.ConferenceTools.Conference.VAD;

public record RTPPacketAudioLevel(bool HasVoice, int AudioLevel, bool IsSilence);
