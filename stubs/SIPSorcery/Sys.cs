// Stand-in for SIPSorcery (SIPSorcery.Sys helpers; library not served by NuGet in the forked form the parts use).
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

namespace SIPSorcery.Sys
{
    /// <summary>Range of UDP ports handed out in turn to new RTP sockets.</summary>
    public class PortRange
    {
        private readonly object _lock = new object();
        private int _next;

        public PortRange(int startPort, int endPort)
        {
            if (startPort <= 0 || endPort < startPort || endPort > 65535)
                throw new ArgumentException("Invalid port range.");
            StartPort = startPort;
            EndPort = endPort;
            _next = startPort;
        }

        public int StartPort { get; }
        public int EndPort { get; }

        public int GetNextPort()
        {
            lock (_lock)
            {
                var port = _next;
                _next = _next >= EndPort ? StartPort : _next + 1;
                return port;
            }
        }
    }

    public static class NetConvert
    {
        public static ushort DoReverseEndian(ushort x) => (ushort)((x >> 8) | (x << 8));
        public static uint DoReverseEndian(uint x) =>
            (x << 24) | ((x & 0x0000ff00) << 8) | ((x & 0x00ff0000) >> 8) | (x >> 24);
        public static int DoReverseEndian(int x) => (int)DoReverseEndian((uint)x);
        public static ulong DoReverseEndian(ulong x) =>
            ((ulong)DoReverseEndian((uint)x) << 32) | DoReverseEndian((uint)(x >> 32));

        public static ushort ParseUInt16(byte[] buffer, int offset) => (ushort)((buffer[offset] << 8) | buffer[offset + 1]);
        public static uint ParseUInt32(byte[] buffer, int offset) =>
            (uint)((buffer[offset] << 24) | (buffer[offset + 1] << 16) | (buffer[offset + 2] << 8) | buffer[offset + 3]);

        public static void ToBuffer(ushort value, byte[] buffer, int offset)
        {
            buffer[offset] = (byte)(value >> 8);
            buffer[offset + 1] = (byte)value;
        }

        public static void ToBuffer(uint value, byte[] buffer, int offset)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }
    }

    public static class Crypto
    {
        public static int GetRandomInt(int minValue, int maxValue) => RandomNumberGenerator.GetInt32(minValue, maxValue + 1);
        public static uint GetRandomUInt() => (uint)RandomNumberGenerator.GetInt32(int.MinValue, int.MaxValue);
        public static string GetRandomString(int length)
        {
            const string chars = "abcdefghijklmnopqrstuvwxyz0123456789";
            var sb = new StringBuilder(length);
            for (var i = 0; i < length; i++) sb.Append(chars[RandomNumberGenerator.GetInt32(chars.Length)]);
            return sb.ToString();
        }
    }

    public static class TypeExtensions
    {
        public static string HexStr(this byte[] buffer) =>
            buffer == null ? string.Empty : string.Concat(buffer.Select(b => b.ToString("X2")));
    }

    public static class NetServices
    {
        /// <summary>Local address the OS would use to reach the internet (no packet is sent).</summary>
        public static IPAddress GetLocalAddressForInternet()
        {
            try
            {
                // This stub returns the first non-loopback IPv4 address that the host name
                // resolves to, or loopback if there is none or the DNS lookup fails. SIPSorcery
                // instead asks the OS which local address it would route through, by connecting a
                // UDP socket toward a public address. On a host with several interfaces the two
                // can give different addresses.
                return Dns.GetHostAddresses(Dns.GetHostName())
                          .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a))
                       ?? IPAddress.Loopback;
            }
            catch (SocketException)
            {
                return IPAddress.Loopback;
            }
        }
    }
}
