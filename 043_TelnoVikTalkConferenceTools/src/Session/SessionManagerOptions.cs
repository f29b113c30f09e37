/*
 * Options holder with a single flag, WriteHeartBit, that callers can set.
 */
namespace TelnoVik.Talk.ConferenceTools.Session;

public class SessionManagerOptions
{
    public bool WriteHeartBit { get; set; }
}
