/*
 * Starts building an event: wraps an EventPath made from the arguments in a WithPathEventBuilder,
 * turning a blank or whitespace-only label or view into null while category and action pass
 * through unchanged.
 */
using Kontur.Metrika.Api.Producer.ApiClient.Dto.Events;

namespace Kontur.Metrika.Api.Producer.Builder;

public class EventBuilder
{
    public static WithPathEventBuilder New(string category, string action, string label = null, string view = null) =>
        new WithPathEventBuilder(
            new EventPath
            {
                Category = category,
                Action = action, 
                Label = string.IsNullOrWhiteSpace(label) ? null : label,
                View = string.IsNullOrWhiteSpace(view) ? null : view
            });
}
