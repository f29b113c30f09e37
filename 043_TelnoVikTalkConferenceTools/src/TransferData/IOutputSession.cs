/*
 * Start takes a callback that receives the RTCPeerConnection for setup. Stop ends the session.
 */
using System;
using System.Threading.Tasks;
using SIPSorcery.Net;

namespace TelnoVik.Talk.ConferenceTools.TransferData;

public interface IOutputSession
{
    Task Start(Action<RTCPeerConnection> initRtcPeerConnectionAction);
    Task Stop();
}
