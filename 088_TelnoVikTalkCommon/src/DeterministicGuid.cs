using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace TelnoVik.Talk.Common
{
    public static class DeterministicGuid
    {
        public static Guid Create(Guid namespaceId, string name, int version)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            // convert the name to a sequence of octets (as defined by the standard or conventions of its namespace) (see #Computing_V3_and_V5_UUIDs_2)
            return Create(namespaceId, Encoding.UTF8.GetBytes(name), version);
        }

        /// <summary>
        /// Name-based UUID: version 3 hashes with MD5, version 5 with SHA-1. Equal namespace, name
        /// and version always give the same Guid.
        /// </summary>
        public static Guid Create(Guid namespaceId, byte[] nameBytes, int version)
        {
            if (version != 3 && version != 5)
                throw new ArgumentOutOfRangeException("version", "version must be either 3 or 5.");

            // convert the namespace ID to network byte order

            var namespaceBytes = namespaceId.ToByteArray();
            // Guid.ToByteArray stores the first three fields little-endian; they must be
            // big-endian when hashed, or the result differs from other implementations.
            SwapByteOrder(namespaceBytes);

            // comput the hash of the name space ID concatenated with the name
            var data = namespaceBytes.Concat(nameBytes).ToArray();

            byte[] hash;
            using (HashAlgorithm algorithm = version == 3 ? (HashAlgorithm)MD5.Create() : SHA1.Create())
                hash = algorithm.ComputeHash(data);

            // most bytes from the hash are copied straight to the bytes of the new GUID (steps 5-7,) 
            var newGuid = new byte[16];
            // Both hashes have at least 16 bytes (MD5 16, SHA-1 20); the last four SHA-1 bytes are
            // dropped.
            Array.Copy(hash, 0, newGuid, 0, 16);

            // set the four most significant bits of the 7th byte of the GUID to represent the version (see #Version_2)
            newGuid[6] = (byte)((newGuid[6] & 0x0F) | (version << 4));

            // set the two most significant bits of the 9th byte of the GUID to one and zero (see #Variant_2)
            newGuid[8] = (byte)((newGuid[8] & 0x3F) | 0x80);

            // transform the GUID to local byte order (see #Byte_Order)
            SwapByteOrder(newGuid);

            return new Guid(newGuid);
        }

        // Convert big-endian <-> little-endian. Obviously, this is symmetric.
        internal static void SwapByteOrder(byte[] guid)
        {
            // Reverses the 4-byte, 2-byte and 2-byte leading fields; bytes 8-15 keep their order.
            SwapBytes(guid, 0, 3);
            SwapBytes(guid, 1, 2);
            SwapBytes(guid, 4, 5);
            SwapBytes(guid, 6, 7);
        }

        private static void SwapBytes(byte[] guid, int left, int right)
        {
            (guid[left], guid[right]) = (guid[right], guid[left]);
        }
    }
}
