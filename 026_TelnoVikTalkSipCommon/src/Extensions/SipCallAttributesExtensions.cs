/*
 * Reads named values from a call's attribute dictionary and turns them into strings.
 */
using System;
using System.Collections.Generic;

namespace TelnoVik.Talk.Sip.Common.Extensions
{
    public static class SipCallAttributesExtensions
    {
        /// <summary>
        /// The API key is required. If the key is missing or its text is empty, ThrowIfNullOrEmpty
        /// throws an ArgumentException.
        /// </summary>
        public static string GetApiKey(this Dictionary<string, object> attributes)
        {
            var apiKey = attributes.TryGetValue("ApiKey", out var value) ? value.ToString() : null;
            ArgumentException.ThrowIfNullOrEmpty(apiKey);
            return apiKey;
        }

        /// <summary>
        /// The room name is optional and is null when the key is absent.
        /// </summary>
        public static string GetRoomName(this Dictionary<string, object> attributes)
        {
            return attributes.TryGetValue("RoomName", out var value) ? value.ToString() : null;
        }
    }
}
