/*
 * An immutable request to approve a truster by id and key, with an optional client IP.
 */
using System;

namespace Portal.Auth
{
    public class ApproveTrusterRequest
    {
        public ApproveTrusterRequest(string id, string key)
        {
            if (string.IsNullOrEmpty(id))
                throw new ArgumentException("id");
            if (string.IsNullOrEmpty(key))
                throw new ArgumentException("key");

            Id = id;
            Key = key;
        }

        /// <summary>
        /// Unlike the other approve requests, this one stores the IP directly in IpAddress and not
        /// in a UserRequestContext. An empty value for any argument throws ArgumentException.
        /// </summary>
        public ApproveTrusterRequest(string id, string key, string ipAddress)
        {
            if (string.IsNullOrEmpty(id))
                throw new ArgumentException("id");
            if (string.IsNullOrEmpty(key))
                throw new ArgumentException("key");
            if (string.IsNullOrEmpty(ipAddress))
                throw new ArgumentException("ipAddress");

            Id = id;
            Key = key;
            IpAddress = ipAddress;
        }

        public string Id { get; }
        public string Key { get; }
        public string IpAddress { get; }
    }
}
