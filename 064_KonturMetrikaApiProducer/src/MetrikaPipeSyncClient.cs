/*
 * Sends a batch of events at once over the events channel, first stamping each event with the same
 * local send time and the sync client marker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Kontur.Metrika.Api.Producer.ApiClient;
using Kontur.Metrika.Api.Producer.ApiClient.Dto.Events;
using Kontur.Metrika.ApiClient.Results;

namespace Kontur.Metrika.Api.Producer
{
    public class MetrikaPipeSyncClient : IMetrikaPipeSyncClient
    {
        private readonly IEventsChannel eventsChannel;

        internal MetrikaPipeSyncClient(IEventsChannel eventsChannel)
        {
            this.eventsChannel = eventsChannel;
        }
        
        public Task<ApiResult> SendEventsAsync(string sourceId, string topicKey, IEnumerable<Event> events)
        {
            // Materializing first makes the stamped events the same objects that are sent, and a
            // lazy source is enumerated only once.
            var list = events.ToList();
            // One local timestamp shared by the whole batch.
            var now = DateTime.Now;
            foreach (var evnt in list)
            {
                evnt.Time.SendFromClientTime = now;
                evnt.ClientInfo = ClientInfo.SyncClient;
            }
            
            return eventsChannel.SendEventsAsync(sourceId, topicKey, list);
        }
    }
}
