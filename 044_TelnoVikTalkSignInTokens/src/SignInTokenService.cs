/*
 * Registers and implements the sign-in token service over two repositories and ISignInTokenCache.
 * SignInToken reads try the cache first, fall back to the repository, and cache what they load.
 * Changes to stored tokens go to the repository and then publish TokenUpdatedEvent, whose consumer
 * evicts the cache entry. Entry tokens use only their repository, with no cache and no events.
 */
using System.Linq.Expressions;

using Backyard.Data;
using Backyard.Data.Extensions;
using Backyard.Data.MongoDb;
using Backyard.Messaging;
using Backyard.Modules;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using MongoDB.Driver;

using TelnoVik.Talk.Messaging.Extensions.Endpoints;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.Platform.Users;
using TelnoVik.Talk.WebSockets.Authorization;

namespace TelnoVik.Talk.SignInTokens
{
    [DependsOn(typeof(MongoDbModule), typeof(UsersModule))]
    public class SignInTokensModule : IModule
    {
        public void ConfigureDependencies(IServiceCollection dependencies)
        {
            dependencies.AddRegularBroadcastingConsumer<TelnoVik.Talk.SignInTokens.EventHandlers.SignTokenRemoveFromCacheHandler>();
            dependencies.TryRegisterMongoMap<SignInToken, SignInTokenMap>();
            dependencies.TryRegisterMongoMap<EntrySignInToken, EntrySignInTokenMap>();
            dependencies.AddSingleton<ISignInTokenCache, SignInTokenMemoryCache>();
            dependencies.AddSingleton<ISignInTokenService, SignInTokenService>();
            // IAnonymousTokenHandler resolves by casting the ISignInTokenService singleton, so
            // both interfaces share one instance. The cast throws if ISignInTokenService is
            // registered with another implementation.
            dependencies.AddSingleton<IAnonymousTokenHandler>(sp => (SignInTokenService)sp.GetRequiredService<ISignInTokenService>());
            dependencies.AddSingleton<IExtendedRepository<SignInToken>, CoreExtendedRepository<SignInToken>>();
            dependencies.AddSingleton<IRepository<EntrySignInToken>, CoreExtendedRepository<EntrySignInToken>>();
        }
    }

    internal class SignInTokenService : ISignInTokenService, IAnonymousTokenHandler
    {
        public SignInTokenService(
            IExtendedRepository<SignInToken> tokens,
            IRepository<EntrySignInToken> entryTokens,
            ISignInTokenCache cache,
            IMessageSender messageSender,
            ILogger<SignInTokenService> logger)
        {
            _tokens = tokens;
            _entryTokens = entryTokens;
            _cache = cache;
            _messageSender = messageSender;
        }

        public async Task<SignInToken> EmitNew(SignInToken token)
        {
            // The token is added to the repository before it is cached, so a failed insert leaves
            // nothing in the cache. No event is published.
            await _tokens.AddAsync(token);
            await _cache.AddToken(token);
            return token;
        }

        public async Task UpdateToken(SignInToken token)
        {
            // The order is repository, then cache, then event. The event's consumer evicts this
            // cache key again, so a later GetToken may reload the token from the repository.
            await _tokens.UpdateAsync(token);
            await _cache.AddToken(token);
            await _messageSender.PublishEventAsync(
                new SignInTokens.Events.TokenUpdatedEvent
                {
                    DomainId = token.DomainId,
                    TokenKey = token.Key,
                });
        }

        public async Task<SignInToken?> GetToken(string domainId, string key)
        {
            // A cache hit is returned without checking IsExpired. The lifetime AddToken requests
            // ends no later than ExpiredAt, and revocations rely on the event eviction.
            var cachedToken = await _cache.GetToken(domainId, key);
            if (cachedToken != null)
                return cachedToken;

            var token = await _tokens.GetAll().FirstOrDefaultAsync(x => x.Key == key && x.DomainId == domainId);
            if (token == null || token.IsExpired)
                return null;
            await _cache.AddToken(token);
            return token;
        }

        public async Task<SignInToken?> GetTokenByOtp(string otp)
        {
            // Filters by password in the query, then checks token expiry, OTP expiry and the used
            // flag in memory. It returns the first token that passes all three, or null. It does
            // not mark the OTP as used.
            var tokensWithOtp = await _tokens.GetAll()
                                             .Where(x => x.OneTimePassword != null
                                                         && x.OneTimePassword.Password == otp)
                                             .ToListAsync(CancellationToken.None);
            return tokensWithOtp.FirstOrDefault(x => !x.IsExpired
                                                     && !x.OneTimePassword!.IsExpired
                                                     && !x.OneTimePassword.IsUsed);
        }

        public async Task<EntrySignInToken> EmitEntryToken(EntrySignInToken token)
        {
            await _entryTokens.AddAsync(token);
            return token;
        }

        public async Task<EntrySignInToken?> GetEntryToken(string entryKey)
        {
            // Looks up by Key alone, with no domain filter and no cache; an expired token comes
            // back as null, the same as a missing one.
            var token = await _entryTokens.GetAll().FirstOrDefaultAsync(x => x.Key == entryKey);
            if (token == null || token.IsExpired)
                return null;
            return token;
        }

        public async Task RemoveUserTokens(string domainId, string userId, CancellationToken token = default)
        {
            // Matches on CreatedBy.Id, so anonymous tokens with a null CreatedBy are not matched,
            // while guest tokens are matched by the guest user's id. Tokens that are already
            // expired are included too.
            var activeTokens = await _tokens.GetAll()
                                            .Where(i => i.DomainId == domainId && i.CreatedBy.Id == userId)
                                            .Select(i => new {i.Id, i.Key})
                                            .ToListAsync(token);

            // Expires tokens rather than deleting them: one call sets ExpiredAt to now for every
            // matched id. One event per token then evicts each cached copy; with no matches, no
            // event is published.
            await _tokens.TryUpdateAll(
                activeTokens.Select(i => i.Id).ToList(),
                inToken => inToken.ExpiredAt,
                () => DateTime.UtcNow,
                token);

            foreach (var removedToken in activeTokens)
            {
                await _messageSender.PublishEventAsync(
                    new TelnoVik.Talk.SignInTokens.Events.TokenUpdatedEvent
                    {
                        DomainId = domainId,
                        TokenKey = removedToken.Key
                    },
                    token);
            }
        }

        public async Task RevokeToken(string domainId, string tokenKey, CancellationToken cancellationToken = default)
        {
            // Expires the matching token by setting ExpiredAt to now; the event is published even
            // if no token matched.
            var setters = new List<KeyValuePair<Expression<Func<SignInToken, object>>, object>>
            {
                new KeyValuePair<Expression<Func<SignInToken, object>>, object>(x => x.ExpiredAt, DateTime.UtcNow)
            };

            await _tokens.FindOneAndUpdate(
                x => x.DomainId == domainId && x.Key == tokenKey,
                setters,
                null,
                cancellationToken);

            await
            _messageSender
                .PublishEventAsync(
                    new TelnoVik.Talk.SignInTokens.Events.TokenUpdatedEvent
                    {
                        DomainId = domainId,
                        TokenKey = tokenKey
                    },
                    cancellationToken);
        }

        public async Task ChangeAnonymousName(string domainId, string tokenKey, string newName)
        {
            // Loads the token through GetToken, so a missing, expired or non-anonymous token makes
            // this a no-op. The rename goes to the repository by Id. The cached copy still holds
            // the old name until the event's consumer evicts it.
            var signInToken = await GetToken(domainId, tokenKey);
            if (signInToken == null || !signInToken.IsAnonymous)
                return;

            await _tokens.TryUpdateOne(
                signInToken.Id,
                x => x.AnonymousInfo!.Name,
                () => newName);

            await
            _messageSender
                .PublishEventAsync(
                    new TelnoVik.Talk.SignInTokens.Events.TokenUpdatedEvent
                    {
                        DomainId = domainId,
                        TokenKey = tokenKey
                    });
        }

        private readonly IExtendedRepository<SignInToken> _tokens;
        private readonly IRepository<EntrySignInToken> _entryTokens;
        private readonly ISignInTokenCache _cache;
        private readonly IMessageSender _messageSender;
    }
}
