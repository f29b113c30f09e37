/*
 * Accepts every IMetricsService call and does nothing, so no metric or event is built.
 * MetricsModule registers it for functional test runs and also passes it to
 * RegisterOptOnPremSingleton.
 */
using TelnoVik.Talk.Actors.Entities;
using TelnoVik.Talk.Metrics.Entities;
using TelnoVik.Talk.Platform.Users.Domain;


namespace TelnoVik.Talk.Metrics;

public class NoopMetricsService : IMetricsService
{
    public void Send(Metric metric, UserRef? user = null)
    {
    }

    public void Send(Metric metric, Actor actor)
    {
    }

    public void Send(Metric metric, UserInfo userInfo)
    {
    }

    public void Send(string action, MetricsParameters parameters)
    {
    }

    public void Send(string action, User user, MetricsParameters parameters)
    {
    }

    public void Send(string action, Actor actor, MetricsParameters parameters)
    {
    }

    public void Send(string action, UserInfo userInfo, MetricsParameters parameters)
    {
    }
}
