/*
 * Declares one async call that sends a recording-ready webhook event for a domain.
 */
using System.Threading.Tasks;

using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Recordings.Domain;

namespace TelnoVik.Talk.Recordings.Webhooks;

public interface IWebhooksRecordingSender
{
    Task SendReadyEvent(UserDomain domain, ConferenceRecording recording);
}
