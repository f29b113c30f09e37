/*
 * Answers the host lookup without any request, always returning the given defaultServerName
 * unchanged.
 */
using System;

namespace KE.API.AbonentsService.ActualAbonentHost
{
    public class ActualAbonentHostGetterStub : IActualAbonentHostGetter
    {
        public string Get(Guid abonentId, Guid userId, string defaultServerName)
        {
            return defaultServerName;
        }
    }
}
