/*
 * Contract for finding the server name of an abonent user, given a fallback name.
 */
using System;

namespace KE.API.AbonentsService.ActualAbonentHost
{
    public interface IActualAbonentHostGetter
    {
        string Get(Guid abonentId, Guid userId, string defaultServerName);
    }
}
