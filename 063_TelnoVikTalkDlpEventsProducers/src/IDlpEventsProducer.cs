/*
 * Contract for sending DLP events, either awaited through Produce or fire-and-forget through
 * RunProduce.
 */
using System.Threading.Tasks;
using TelnoVik.Talk.Dlp.Common.Models;

namespace TelnoVik.Talk.Dlp.EventsProducers;

public interface IDlpEventsProducer
{
    Task Produce<T>(DlpSendRequirement requirement, T @event) where T : DlpEventBase, new();

    void RunProduce<T>(DlpSendRequirement requirement, T @event) where T : DlpEventBase, new();
}
