/*
 * Immutable sign-in request through a trusted party, validated when it is constructed. The three
 * identity strings must be non-empty and sign must be non-null. The timestamp is stored as
 * formatted text.
 */
using System;
using System.Globalization;

namespace Portal.Auth
{
    public class AuthByTrusterRequest
    {
        public AuthByTrusterRequest(string identityKey, string identityValue, string serviceUserId, DateTime timestamp, byte[] sign)
        {
            // Null or empty strings throw ArgumentException whose message is the parameter name. A
            // null sign throws ArgumentNullException instead.
            if (string.IsNullOrEmpty(identityKey))
                throw new ArgumentException(nameof(identityKey));
            if (string.IsNullOrEmpty(identityValue))
                throw new ArgumentException(nameof(identityValue));
            if (string.IsNullOrEmpty(serviceUserId))
                throw new ArgumentException(nameof(serviceUserId));
            if (sign == null)
                throw new ArgumentNullException(nameof(sign));

            IdentityKey = identityKey;
            IdentityValue = identityValue;
            ServiceUserId = serviceUserId;
            // Uses a fixed day-first pattern with invariant culture, so the text reads two-digit
            // day, month, four-digit year and 24-hour time on any machine. No time zone or
            // DateTimeKind is kept.
            Timestamp = timestamp.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            Sign = sign;
        }

        public string IdentityKey { get; }
        public string IdentityValue { get; }
        public string ServiceUserId { get; }
        public string Timestamp { get; }
        public byte[] Sign { get; }
    }
}
