// Stand-in for SIPSorcery (the fork's BFCP floor control, SIPSorcery.net.BFCP / SIPSorcery.core.BFCP; not served by NuGet).
// Plain stand-in: the SDP attributes of RFC 4583 are parsed and written, while the floor state
// (request, grant, release, revoke) is kept locally instead of being exchanged over a BFCP TCP connection,
// so no remote floor status ever arrives.
using System;
using System.Text;
using Microsoft.Extensions.Logging;
using SIPSorcery.core.BFCP;
using SIPSorcery.net.BFCP.Packetization;
using SIPSorcery.Net;
using SIPSorcery.Sys;

namespace SIPSorcery.core.BFCP
{
    public enum BfcpPriority : byte { lowest = 0, low = 1, normal = 2, high = 3, highest = 4 }
}

namespace SIPSorcery.net.BFCP.Packetization
{
    public enum BfcpRequestStatus : byte { Pending = 1, Accepted = 2, Granted = 3, Denied = 4, Cancelled = 5, Released = 6, Revoked = 7 }
}

namespace SIPSorcery.Net
{
    public struct SDPBfcpMediaFormat
    {
        public SDPBfcpMediaFormat(string transport, int port)
        {
            Transport = transport;
            Port = port;
            FloorCtrl = null;
            ConfId = null;
            UserId = null;
            FloorId = null;
            Setup = null;
            Connection = null;
        }

        public string Transport { get; private set; }
        public int Port { get; private set; }
        public string FloorCtrl { get; private set; }
        public string ConfId { get; private set; }
        public string UserId { get; private set; }
        public string FloorId { get; private set; }
        public string Setup { get; private set; }
        public string Connection { get; private set; }

        public SDPBfcpMediaFormat WithAttribute(string name, string value)
        {
            var copy = this;
            switch (name)
            {
                case "floorctrl": copy.FloorCtrl = value; break;
                case "confid": copy.ConfId = value; break;
                case "userid": copy.UserId = value; break;
                case "floorid": copy.FloorId = value; break;
                case "setup": copy.Setup = value; break;
                case "connection": copy.Connection = value; break;
            }

            return copy;
        }

        public string ToAttributes()
        {
            var sb = new StringBuilder();
            if (FloorCtrl != null) sb.Append($"a=floorctrl:{FloorCtrl}\r\n");
            if (ConfId != null) sb.Append($"a=confid:{ConfId}\r\n");
            if (UserId != null) sb.Append($"a=userid:{UserId}\r\n");
            if (FloorId != null) sb.Append($"a=floorid:{FloorId}\r\n");
            if (Setup != null) sb.Append($"a=setup:{Setup}\r\n");
            if (Connection != null) sb.Append($"a=connection:{Connection}\r\n");
            return sb.ToString();
        }
    }
}

namespace SIPSorcery.net.BFCP
{
    public class FloorRequest
    {
        private static int _lastId;

        public FloorRequest(BfcpPriority priority)
        {
            Id = (ushort)System.Threading.Interlocked.Increment(ref _lastId);
            Priority = priority;
        }

        public ushort Id { get; }
        public BfcpPriority Priority { get; }
        public BfcpRequestStatus Status { get; set; } = BfcpRequestStatus.Pending;
    }

    public class BfcpConference
    {
        public bool CanShareScreen { get; set; } = true;
    }

    public class BfcpSession : IDisposable
    {
        private readonly ILogger _logger;
        private FloorRequest _current;

        /// <param name="floorStatusListener">Owner of the session; the real library tells it of remote floor status changes, which never come here.</param>
        public BfcpSession(PortRange portRange, SDPBfcpMediaFormat? remoteFormat, object floorStatusListener, ILogger logger)
        {
            RemoteFormat = remoteFormat;
            _logger = logger;
            StreamLabel = remoteFormat?.FloorId?.Split(' ') is { Length: > 1 } parts ? parts[1].Replace("mstrm:", string.Empty) : "3";
        }

        public SDPBfcpMediaFormat? RemoteFormat { get; }
        public BfcpConference Conference { get; } = new BfcpConference();
        public string StreamLabel { get; }

        public FloorRequest RequestFloor(BfcpPriority priority)
        {
            var request = new FloorRequest(priority);
            if (!Conference.CanShareScreen)
            {
                request.Status = BfcpRequestStatus.Denied;
                return request;
            }

            if (_current != null && _current.Status == BfcpRequestStatus.Granted)
            {
                _current.Status = BfcpRequestStatus.Revoked;
            }

            _current = request;
            request.Status = BfcpRequestStatus.Granted;
            return request;
        }

        public void ReleaseFloor(FloorRequest request)
        {
            if (request == null) return;
            request.Status = BfcpRequestStatus.Released;
            if (_current == request) _current = null;
        }

        public void RevokeFloor()
        {
            if (_current == null) return;
            _current.Status = BfcpRequestStatus.Revoked;
            _current = null;
        }

        public void Dispose()
        {
            _current = null;
        }
    }
}
