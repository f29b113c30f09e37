/*
 * Declares the contract for publishing webhook events about a list of finished conferences.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using TelnoVik.Talk.ConferencesHistory.Entities;

namespace TelnoVik.Talk.ConferencesHistory.Services;

public interface IWebhooksConferencesSender
{
    Task SendWebhookEvents(List<ConferenceHistory> finishedConferences);
}
