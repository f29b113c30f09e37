/*
 * Hands incoming and outgoing SIP calls to the conference bridge; the outgoing variant returns a
 * success flag and message, which CallsController turns into 400 on failure.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Sip.Common.Sip;
using TelnoVik.Talk.SipAdapter.Entities;

namespace TelnoVik.Talk.SipAdapter.Services;

public interface IConferenceBridgeService
{
    Task RegisterIncomingSipCall(IIncomingSipCall sipCall, ILogger contextLogger);

    Task<(bool Success, string StatusMessage)> RegisterOutgoingSipCall(IOutgoingSipCall sipCall, ConferenceJoinParams conferenceJoinParams, ILogger contextLogger);
}
