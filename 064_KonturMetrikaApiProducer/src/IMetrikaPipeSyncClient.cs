using System.Collections.Generic;
using System.Threading.Tasks;
using Kontur.Metrika.Api.Producer.ApiClient.Dto.Events;
using Kontur.Metrika.ApiClient.Results;

namespace Kontur.Metrika.Api.Producer
{
    /// <summary>
    /// Sends events at once, one request a call.
    /// </summary>
    public interface IMetrikaPipeSyncClient
    {
        Task<ApiResult> SendEventsAsync(string sourceId, string topicKey, IEnumerable<Event> events);
    }
}
