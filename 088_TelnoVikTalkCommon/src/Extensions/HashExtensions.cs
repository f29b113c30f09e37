/*
 * SHA-256 hashing helpers. Strings are encoded as UTF-8 and objects are serialized to JSON first,
 * and digests come back raw, as Base64 or as lowercase hex. The overloads that take a
 * HashAlgorithm use the caller's instance and do not dispose it.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace TelnoVik.Talk.Common.Extensions
{
    public static class HashExtensions
    {
        public static string ToHashString(this string str)
        {
            return Encoding.UTF8.GetBytes(str).ToHashString();
        }

        public static byte[] ToHash(this string str)
        {
            return Encoding.UTF8.GetBytes(str).ToHash();
        }

        public static string ToHashString(this byte[] data)
        {
            return Convert.ToBase64String(data.ToHash());
        }

        public static string ToHashHexString(this byte[] data)
        {
            return Convert.ToHexString(data.ToHash()).ToLower();
        }

        public static byte[] ToHash(this byte[] data)
        {
            // A new SHA256 instance is made per call and disposed on return, so no hasher state is
            // shared between threads.
            using var hash = SHA256.Create();
            return data.ToHash(hash);
        }

        public static string ToHashString(this string str, HashAlgorithm hash)
        {
            return Encoding.UTF8.GetBytes(str).ToHashString(hash);
        }

        public static string ToHashString(this byte[] data, HashAlgorithm hash)
        {
            return Convert.ToBase64String(data.ToHash(hash));
        }

        public static byte[] ToHash(this byte[] data, HashAlgorithm hash)
        {
            return hash.ComputeHash(data);
        }

        public static string ToHashString(this object obj)
        {
            // Default System.Text.Json settings are used, so the hash depends on the serialized
            // public properties and their order.
            return JsonSerializer.Serialize(obj).ToHashString();
        }
    }
}
