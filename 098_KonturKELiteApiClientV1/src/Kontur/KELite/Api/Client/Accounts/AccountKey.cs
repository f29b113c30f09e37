/*
 * Identifies an account by three Guids (portal user, abonent, user) and converts it to and from a
 * single hyphen-separated string. Parse takes the string apart, and ToString writes the parts back
 * in the same order. Equality and hashing compare the three Guids, not references, so two
 * separately parsed keys with the same ids are equal.
 */
using System;

using JetBrains.Annotations;
using KELite.Common.Tools.Exceptions;
using KELite.Common.Tools.Extensions;

namespace Kontur.KELite.Api.Client.Accounts
{
    public sealed class AccountKey : IAccountKey, IEquatable<AccountKey>
    {
        private const char keySeparator = '-';

        public AccountKey(Guid portalUserId, Guid abonentId, Guid userId)
        {
            PortalUserId = portalUserId;
            AbonentId = abonentId;
            UserId = userId;
        }

        public Guid PortalUserId { get; }
        public Guid AbonentId { get; }
        public Guid UserId { get; }

        [NotNull]
        public static AccountKey Parse([NotNull] string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                throw new ArgumentNullOrWhitespaceException(nameof(value));

            // The "N" Guid form has no hyphens, so a valid key splits into exactly three parts; a
            // key built from hyphenated Guids, such as "1234abcd-...", splits into more than three
            // and is rejected.
            var segments = value.Split(keySeparator);
            if (segments.Length != 3)
                throw new AccountKeyFormatException(value);

            // Each part must be exactly 32 hex digits ("N" format); the exception names the
            // failing part and its text.
            if (!Guid.TryParseExact(segments[0], "N", out var portalUserId))
                throw new AccountKeyFormatException(nameof(PortalUserId), segments[0]);
            if (!Guid.TryParseExact(segments[1], "N", out var abonentId))
                throw new AccountKeyFormatException(nameof(AbonentId), segments[1]);
            if (!Guid.TryParseExact(segments[2], "N", out var userId))
                throw new AccountKeyFormatException(nameof(UserId), segments[2]);

            return new AccountKey(portalUserId, abonentId, userId);
        }

        public override string ToString()
        {
            // The segment order here matches the order Parse reads.
            return PortalUserId.ToNString() + "-" + AbonentId.ToNString() + "-" + UserId.ToNString();
        }

        public bool Equals(AccountKey other)
        {
            if (other is null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // All three ids must match.
            return PortalUserId.Equals(other.PortalUserId)
                   && AbonentId.Equals(other.AbonentId)
                   && UserId.Equals(other.UserId);
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            if (obj.GetType() != GetType())
                return false;

            return Equals((AccountKey)obj);
        }

        public override int GetHashCode()
        {
            // Multiplying by 397 between terms mixes the three ids, so keys with the same ids in
            // different slots usually hash differently.
            return (((PortalUserId.GetHashCode() * 397) ^ AbonentId.GetHashCode()) * 397) ^ UserId.GetHashCode();
        }
    }
}
