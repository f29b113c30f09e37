/*
 * Helpers for copying part of an array and for cutting ids out of a slash-separated string.
 */
using System;

namespace TelnoVik.Talk.ConferenceTools.Extensions
{
    public static class Extensions
    {
        public static T[] SubArray<T>(this T[] data, int index, int length)
        {
            var result = new T[length];
            Array.Copy(data, index, result, 0, length);
            return result;
        }
        
        public static string GetOwnerId(this string jid)
        {
            if (jid == null)
            {
                return null;
            }
            // The owner id is the text after the last slash: "room@host/abc123" gives "abc123",
            // and "a/b/c" gives "c". A string with no slash gives null.
            var strings = jid.Split("/");
            if (strings.Length <2)
            {
                return null;
            }
            return strings[^1];
        }

        public static string GetSourceId(this string jid)
        {
            // Takes the first 8 characters, so a shorter string throws
            // ArgumentOutOfRangeException.
            return jid.Substring(0,8);
        }
    }
}
