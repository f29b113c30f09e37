/*
 * Models a domain-scoped sign-in token with a generated key, an expiry, a room list, and optional
 * anonymous, guest, recorder and one-time-password data. Each static factory fills a different
 * subset: Create sets one room, CreateForUser sets no rooms, CreateForGuest sets anonymous info
 * and an empty room list, and CreateForAnonymous sets deduplicated rooms and no creator.
 */
using System.Collections.Generic;

using Backyard.Data;

using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.SignInTokens
{
    public class SignInToken : IHasPrimaryKey<string>
    {
        private const int KeyLength = 20;

        // ReSharper disable once UnusedMember.Local
        private SignInToken()
        {
        }

        public string Id { get; private set; } = null!;
        public UserRef CreatedBy { get; private set; } = null!;
        public DateTime Created { get; private set; }
        public DateTime ExpiredAt { get; private set; }
        public string Key { get; private set; } = null!;
        public string DomainId { get; private set; } = null!;
        public List<string> RoomNames { get; private set; } = null!; // Теперь это список комнат, для совместимости с AnonymousInfo == null, таким образом, получем по прежнему один роум
        
        public bool IsExpired => ExpiredAt <= DateTime.UtcNow;

        public SignInTokenAnonymousInfo? AnonymousInfo { get; private set; }
        public bool IsAnonymous => AnonymousInfo != null;
        /// <summary>
        /// Only CreateForGuest sets GuestId, and it also sets AnonymousInfo, so a guest token is
        /// anonymous as well.
        /// </summary>
        public bool IsGuest => !string.IsNullOrEmpty(GuestId);
        public bool IsRecorder { get; private set; }

        public OneTimePassword? OneTimePassword { get; private set; }

        /// <summary>
        /// A guest's AnonymousId is user.Key, not user.Id, so UserId differs from GuestId.
        /// CreateForAnonymous leaves CreatedBy null, so only the anonymous branch works for those
        /// tokens.
        /// </summary>
        public string UserId => IsAnonymous ? AnonymousInfo!.AnonymousId : CreatedBy.Id;
        public string? GuestId { get; private set; }

        /// <summary>
        /// A null RoomNames, as CreateForUser leaves it, falls back to false, so that token allows
        /// no room; neither does CreateForGuest's empty list.
        /// </summary>
        public bool IsRoomAllowed(string roomName) => RoomNames?.Contains(roomName) ?? false;

        /// <summary>
        /// Takes a lifetime rather than an instant: at 09:00 UTC, a span of two hours gives
        /// ExpiredAt 11:00 UTC.
        /// </summary>
        public static SignInToken Create(string domainId, string roomName, UserRef createdBy, TimeSpan expiresAt, bool isRecorder = false)
        {
            return new SignInToken
            {
                DomainId = domainId,
                RoomNames = new List<string> {roomName},
                Created = DateTime.UtcNow,
                CreatedBy = createdBy,
                ExpiredAt = DateTime.UtcNow.Add(expiresAt),
                Key = IdGenerator.Generate(KeyLength),
                IsRecorder = isRecorder,
            };
        }

        public static SignInToken CreateForUser(User user, DateTime expiresAt)
        {
            return new SignInToken
            {
                DomainId = user.DomainId,
                Created = DateTime.UtcNow,
                CreatedBy = UserRef.Create(user.Id),
                ExpiredAt = expiresAt,
                Key = IdGenerator.Generate(KeyLength)
            };
        }

        public static SignInToken CreateForGuest(User user, DateTime expiresAt)
        {
            return new SignInToken
            {
                DomainId = user.DomainId,
                Created = DateTime.UtcNow,
                CreatedBy = UserRef.Create(user.Id),
                ExpiredAt = expiresAt,
                RoomNames = new List<string>(),
                Key = IdGenerator.Generate(KeyLength),
                AnonymousInfo = SignInTokenAnonymousInfo.Create(user.GetSurnameFirstName().Trim(), user.Key),
                GuestId = user.Id,
            };
        }

        public static SignInToken CreateForUserWithOtp(User user, DateTime expiresAt)
        {
            // The OTP's 60-second expiry runs from this line and is independent of the token's own
            // expiresAt.
            var signInToken = CreateForUser(user, expiresAt);
            signInToken.OneTimePassword = new OneTimePassword();
            return signInToken;
        }

        public static SignInToken CreateForAnonymous(string domainId, string anonymousName, string anonymousId, string[] roomNames, DateTime expiresAt)
        {
            return new SignInToken
            {
                DomainId = domainId,
                Created = DateTime.UtcNow,
                CreatedBy = null!,
                ExpiredAt = expiresAt,
                RoomNames = roomNames.Distinct().ToList(),
                Key = IdGenerator.Generate(KeyLength),
                AnonymousInfo = SignInTokenAnonymousInfo.Create(anonymousName, anonymousId),
            };
        }

        public void UpdateRoomNames(List<string> roomNames)
        {
            // Stores the caller's list as it is, without the deduplication CreateForAnonymous
            // applies; UpdateToken is what writes the change to the repository and the cache.
            RoomNames = roomNames;
        }
    }
}
