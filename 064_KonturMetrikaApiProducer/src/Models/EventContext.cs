/*
 * Immutable pair of an optional application context and client instance id, which a topic pipe
 * copies onto each event it accepts.
 */
using Kontur.Metrika.Api.Producer.ApiClient.Dto.Events.AppContextModels;

namespace Kontur.Metrika.Api.Producer.Models;

public class EventContext
{
    public EventContext(
        ApplicationContext? appContext,
        Guid? clientInstanceId)
    {
        AppContext = appContext;
        ClientInstanceId = clientInstanceId;
    }
    
    public ApplicationContext? AppContext { get; }
    
    public Guid? ClientInstanceId { get; }
}
