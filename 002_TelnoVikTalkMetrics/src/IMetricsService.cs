/*
 * Sends a metric event, either from a ready Metric or from an action name plus MetricsParameters.
 * The event can be tagged with the user, actor or user info behind it.
 */
using TelnoVik.Talk.Actors.Entities;
using TelnoVik.Talk.Metrics.Entities;
using TelnoVik.Talk.Platform.Users.Domain;


namespace TelnoVik.Talk.Metrics;

public interface IMetricsService
{
    void Send(Metric metric, UserRef? user = null);
    void Send(Metric metric, Actor  actor);
    void Send(Metric metric, UserInfo userInfo);

    void Send(string action, MetricsParameters  parameters);
    void Send(string action, User               user,     MetricsParameters parameters);
    void Send(string action, Actor              actor,    MetricsParameters parameters);
    void Send(string action, UserInfo           userInfo, MetricsParameters parameters);
}
