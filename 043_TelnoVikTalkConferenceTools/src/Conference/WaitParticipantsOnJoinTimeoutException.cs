/*
 * Signals that acceptance did not come before the join timeout. Connect disposes the conference
 * before throwing it.
 */
using System;
using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.ConferenceTools.Conference;

public class WaitParticipantsOnJoinTimeoutException : Exception
{
    public void WriteToLog(ILogger logger)
    {
        logger.LogWarning("Не дождались участников конференции");
    }
}
