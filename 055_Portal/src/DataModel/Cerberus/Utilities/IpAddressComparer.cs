using System;
using System.Collections.Generic;
using System.Net;

namespace Portal.DataModel.Cerberus.Utilities
{
    internal class IpAddressComparer : IComparer<IPAddress>
    {
        /// <summary>
        /// The comparer holds no state, so one shared instance serves every caller.
        /// </summary>
        public static IpAddressComparer Instance = new IpAddressComparer();

        public int Compare(IPAddress firstAddress, IPAddress secondAddress)
        {
            if (firstAddress == null)
            {
                throw new ArgumentNullException(nameof(firstAddress));
            }

            if (secondAddress == null)
            {
                throw new ArgumentNullException(nameof(secondAddress));
            }

            if (firstAddress.AddressFamily != secondAddress.AddressFamily)
            {
                throw new ArgumentException("AddressFamily mismatch");
            }

            var first = firstAddress.GetAddressBytes();
            var second = secondAddress.GetAddressBytes();

            for (var i = 0; i < first.Length; i++)
            {
                if (first[i] < second[i])
                {
                    return -1;
                }

                if (first[i] > second[i])
                {
                    return 1;
                }
            }
            return 0;
        }
    }
}
