/*
 * Consumes TokenUpdatedEvent and removes the cached SignInToken for the event's domain id and
 * token key, so the next SignInTokenService.GetToken against that cache reads the repository.
 * SignInTokenService publishes this event after updating, revoking, mass-expiring or renaming
 * tokens, and SignInTokensModule registers this consumer.
 */
using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Messaging.Extensions.Attribute;
using TelnoVik.Talk.Messaging.Extensions.Services;
using TelnoVik.Talk.SignInTokens.Events;

namespace TelnoVik.Talk.SignInTokens.EventHandlers
{
    [TalkConsumerVersionAttribute(NewVersion = "V1", PublishOldVersion = false)]
    public class SignTokenRemoveFromCacheHandler : TalkConsumer<TokenUpdatedEvent>
    {
        public SignTokenRemoveFromCacheHandler(ILogger<SignTokenRemoveFromCacheHandler> logger, ISignInTokenCache cache) : base(logger)
        {
            _cache = cache;
        }

        public override async Task ConsumeAsync(TokenUpdatedEvent message, CancellationToken token)
        {
            await _cache.RemoveToken(message.DomainId, message.TokenKey, token);
        }

        /// <summary>
        /// Only the domain id goes into the log properties; the token key is left out.
        /// </summary>
        protected override (string, object?)[] GetLogProperties(TokenUpdatedEvent message)
        {
            return new (string, object?)[]
            {
                ("domainId", message.DomainId)
            };
        }

        protected override (string, object?[]) GetErrorLogInfo(TokenUpdatedEvent message, Exception exception)
        {
            return ("Ошибка удаления токена из кэша", Array.Empty<object>());
        }

        private readonly ISignInTokenCache _cache;
    }
}
