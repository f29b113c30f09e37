/*
 * Orders IP addresses of the same family by comparing their bytes from the most significant end,
 * so the first differing byte decides the order.
 */
using System.Net;

namespace TelnoVik.Talk.Common.Comparers
{
    public class IpAddressComparer : IComparer<IPAddress>
    {
        public int Compare(IPAddress? firstIp, IPAddress? secondIp)
        {
            ArgumentNullException.ThrowIfNull(firstIp);
            ArgumentNullException.ThrowIfNull(secondIp);

            // This check also ensures both byte arrays have the same length for the loop below.
            if (firstIp.AddressFamily != secondIp.AddressFamily)
                throw new ArgumentException("AddressFamily mismatch");

            var bytes1 = firstIp.GetAddressBytes();
            var bytes2 = secondIp.GetAddressBytes();

            for (var i = 0; i < bytes1.Length; i++)
            {
                if (bytes1[i] < bytes2[i])
                {
                    return -1; // первый IP меньше второго
                }
                if (bytes1[i] > bytes2[i])
                {
                    return 1; // первый IP больше второго
                }
            }

            return 0; // IP-адреса равны
        }
    }
}
