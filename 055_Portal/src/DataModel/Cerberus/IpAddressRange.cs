/*
 * Represents an inclusive range of IP addresses, ordered by IpAddressComparer, built from two
 * addresses or parsed from text in the form "first-last". The constructor rejects null ends and a
 * first address that sorts after the last, so every instance keeps first <= last. Parse and
 * TryParse share ParseInternal, which throws on bad input, or returns null in try mode. Contains,
 * Equals and GetHashCode all work on the two end addresses.
 */
using System;
using System.Net;
using Newtonsoft.Json;
using Portal.Common;
using Portal.DataModel.Cerberus.Utilities;

namespace Portal.DataModel.Cerberus
{
    public class IpAddressRange
    {
        private const char Delimiter = '-';
        private static readonly IpAddressComparer IpAddressComparer = IpAddressComparer.Instance;
        public static readonly IpAddressRange AllIpv4 = new IpAddressRange(IPAddress.Any, IPAddress.Broadcast);

        /// <summary>
        /// A range of exactly one address, with both ends the same.
        /// </summary>
        public IpAddressRange(IPAddress singleAddress) : this(singleAddress, singleAddress) { }

        [JsonConstructor]
        public IpAddressRange(IPAddress firstAddress, IPAddress lastAddress)
        {
            if (firstAddress == null)
                throw new ArgumentNullException(nameof(firstAddress));
            if (lastAddress == null)
                throw new ArgumentNullException(nameof(lastAddress));

            if (IpAddressComparer.Compare(firstAddress, lastAddress) > 0)
                throw new ArgumentException("Last address should be greater then or equal to first");

            FirstAddress = firstAddress;
            LastAddress = lastAddress;
        }

        [JsonConverter(typeof(IpAddressConverter))]
        public IPAddress FirstAddress { get; }
        [JsonConverter(typeof(IpAddressConverter))]
        public IPAddress LastAddress { get; }

        public override string ToString()
        {
            return $"{FirstAddress}{Delimiter}{LastAddress}";
        }

        public bool Contains(IPAddress ip)
        {
            // An address from another family never matches, so an IPv6 address is outside an IPv4
            // range before any comparison is made.
            if (ip.AddressFamily != FirstAddress.AddressFamily)
                return false;
            // Both ends are inclusive, so a range's first and last addresses are themselves
            // contained.
            return IpAddressComparer.Compare(FirstAddress, ip) <= 0 && IpAddressComparer.Compare(ip, LastAddress) <= 0;
        }

        public static IpAddressRange Parse(string rangeString)
        {
            return ParseInternal(rangeString, false);
        }

        public static bool TryParse(string rangeString, out IpAddressRange range)
        {
            range = ParseInternal(rangeString, true);
            return range != null;
        }

        /// <summary>
        /// Each failure returns null when tryParse is set, and otherwise throws:
        /// ArgumentNullException for null, FormatException for a wrong part count or a bad address,
        /// and ArgumentException for reversed ends.
        /// </summary>
        private static IpAddressRange ParseInternal(string rangeString, bool tryParse)
        {
            if (rangeString == null)
            {
                if (tryParse)
                    return null;
                throw new ArgumentNullException(nameof(rangeString));
            }
            var parts = rangeString.Split(Delimiter);
            if (parts.Length != 2)
            {
                if (tryParse)
                    return null;
                throw new FormatException("IpAddressRange string should contain two addresses");
            }
            if (!IPAddress.TryParse(parts[0].Trim(), out var firstAddress))
            {
                if (tryParse)
                    return null;
                throw new FormatException($"Invalid first address: '{parts[0]}'");
            }
            if (!IPAddress.TryParse(parts[1].Trim(), out var lastAddress))
            {
                if (tryParse)
                    return null;
                throw new FormatException($"Invalid last address: '{parts[1]}'");
            }
            // The order is checked here as well as in the constructor, so that TryParse returns
            // null instead of letting the constructor throw.
            if (IpAddressComparer.Compare(firstAddress, lastAddress) > 0)
            {
                if (tryParse)
                    return null;
                throw new ArgumentException("Last address should be greater then or equal to first");
            }

            // Any exception from the constructor becomes null in try mode and is rethrown
            // otherwise.
            try
            {
                return new IpAddressRange(firstAddress, lastAddress);
            }
            catch (Exception)
            {
                if (tryParse)
                    return null;
                throw;
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as IpAddressRange;
            return other != null && other.FirstAddress.Equals(this.FirstAddress) && other.LastAddress.Equals(this.LastAddress);
        }

        /// <summary>
        /// Combines the hashes of both ends, matching Equals, which compares the same two
        /// addresses.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = -911993314;
            hash = hash * -1521134295;
            hash = hash + FirstAddress.GetHashCode();
            hash = hash * -1521134295;
            hash = hash + LastAddress.GetHashCode();
            return hash;
        }
    }
}
