using System;

namespace Kontur.KELite.Api.Client
{
    /// <summary>
    /// The account a request is made for (portal user, abonent, user); its ToString is the key the API takes.
    /// </summary>
    public interface IAccountKey
    {
        Guid PortalUserId { get; }
        Guid AbonentId { get; }
        Guid UserId { get; }
    }
}
