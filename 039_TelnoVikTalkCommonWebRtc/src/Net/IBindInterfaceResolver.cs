/*
 * Maps a local SIP address to the RTP bind address and the external address.
 */
using System.Net;

namespace TelnoVik.Talk.Common.WebRtc.Net;

public interface IBindInterfaceResolver
{
    (IPAddress bindInterface, IPAddress externalInterface) GetBindRtpInterface(IPAddress localSipIpInterface);
}
