/*
 * Turns metrics into events and queues them on one topic pipe. The constructor makes a single
 * async client via the factory, registers buffer size and send period for the configured topic and
 * key, then keeps that topic's pipe. Every Send overload ends in SendEvent pushing onto it. The
 * action-based overloads first build a Metric from MetricsParameters, and the identity overloads
 * add user variables through ToMetricEvent's callback ahead of the metric's own.
 */
using Kontur.Metrika.Api.Producer;
using Kontur.Metrika.Api.Producer.ApiClient.Dto.Events;
using Kontur.Metrika.Api.Producer.Pipe;

using TelnoVik.Talk.Actors.Entities;
using TelnoVik.Talk.Metrics.Configuration;
using TelnoVik.Talk.Metrics.Entities;
using TelnoVik.Talk.Metrics.Extensions;
using TelnoVik.Talk.Platform.Users.Domain;

using TopicSettings = Kontur.Metrika.Api.Producer.Pipe.TopicSettings;


namespace TelnoVik.Talk.Metrics;

public class MetricsService : IMetricsService
{
    public MetricsService(IMetricsClientFactory factory, MetricsConfiguration metricsConfiguration)
    {
        // The client is assigned before CreateTopic runs, because CreateTopic reads _konturMetric;
        // swapping these lines would hit a null field.
        _konturMetric = factory.CreateAsyncClient();
        _metricsTopic = CreateTopic(metricsConfiguration);
    }

    public void Send(Metric metric, UserRef? user = null)
    {
        // With a null user the callback adds nothing, so the event holds only the session and the
        // metric's own variables.
        var @event = metric.ToMetricEvent(eventBuild => eventBuild.AddUserRefVariable(user));

        SendEvent(@event);
    }

    public void Send(Metric metric, Actor actor)
    {
        SendEventInternal(metric: metric, actor: actor);
    }

    public void Send(Metric metric, UserInfo userInfo)
    {
        var @event = metric.ToMetricEvent(eventBuild =>
                                          {
                                              // Anonymous users get isAuthenticated "false" and
                                              // their AnonymousId as userId, with no userSid.
                                              // Signed-in users get "true" and userSid only. These
                                              // flags are lowercase, unlike the "True"/"False"
                                              // CreateMetric writes.
                                              if (userInfo.IsAnonymous)
                                              {
                                                  eventBuild = eventBuild.SetVariableSafe("isAuthenticated", "false");
                                                  eventBuild = eventBuild.SetVariableSafe("userId", userInfo.AnonymousId);
                                              }
                                              else
                                              {
                                                  eventBuild = eventBuild.SetVariableSafe("isAuthenticated", "true");
                                                  eventBuild = eventBuild.SetVariableSafe("userSid", userInfo.UserId);
                                              }

                                              return eventBuild;
                                          });

        SendEvent(@event);
    }

    public void Send(string action, MetricsParameters parameters)
    {
        // For an action GetPrefix does not map, CreateMetric throws, nothing is pushed and the
        // exception reaches the caller.
        var metric = parameters.CreateMetric(action);

        var @event = metric.ToMetricEvent();

        SendEvent(@event);
    }

    public void Send(string action, User user, MetricsParameters parameters)
    {
        var metric = parameters.CreateMetric(action);

        var @event = metric.ToMetricEvent(eventBuild =>
                                          {
                                              // If MetricsParameters.DomainId is also set,
                                              // domainId is given twice, and SetVariable's
                                              // handling of repeats decides which value survives.
                                              eventBuild = eventBuild.SetVariableSafe("domainId", user.DomainId);

                                              eventBuild = eventBuild.SetVariableSafe("isAuthenticated", "true");
                                              // Unlike the UserInfo path, a User yields both
                                              // userId (its Key) and userSid (its Id).
                                              eventBuild = eventBuild.SetVariableSafe("userId", user.Key);
                                              eventBuild = eventBuild.SetVariableSafe("userSid", user.Id);

                                              return eventBuild;
                                          });

        SendEvent(@event);
    }

    public void Send(string action, Actor actor, MetricsParameters parameters)
    {
        var metric = parameters.CreateMetric(action);

        SendEventInternal(metric: metric, actor: actor);
    }

    public void Send(string action, UserInfo userInfo, MetricsParameters parameters)
    {
        var metric = parameters.CreateMetric(action);

        // This reuses the Metric overload, so UserInfo tagging lives in one place.
        Send(metric, userInfo);
    }

    private void SendEventInternal(Metric metric, Actor actor)
    {
        var @event = metric.ToMetricEvent(eventBuild =>
                                          {
                                              // Every actor gets domainId from its Domain,
                                              // whatever its type.
                                              eventBuild = eventBuild.SetVariableSafe("domainId", actor.Domain.Id);

                                              // There is no default case, so an actor of any other
                                              // type gets only domainId. Applications get
                                              // applicationId from DisplayId and no
                                              // isAuthenticated.
                                              switch (actor)
                                              {
                                                  case RegisteredUserActor registeredUserActor:
                                                      eventBuild = eventBuild.SetVariableSafe("isAuthenticated", "true");
                                                      eventBuild = eventBuild.SetVariableSafe("userId", registeredUserActor.Key);
                                                      eventBuild = eventBuild.SetVariableSafe("userSid", registeredUserActor.Id);
                                                      break;
                                                  case AnonymousUserActor anonymousUserActor:
                                                      eventBuild = eventBuild.SetVariableSafe("isAuthenticated", "false");
                                                      eventBuild = eventBuild.SetVariableSafe("userId", anonymousUserActor.Id);
                                                      break;
                                                  case ApplicationActor applicationActor:
                                                      eventBuild = eventBuild.SetVariableSafe("applicationId", applicationActor.DisplayId);
                                                      break;
                                              }

                                              return eventBuild;
                                          });

        SendEvent(@event);
    }

    private void SendEvent(Event @event)
    {
        // Push only hands the event to the pipe configured in CreateTopic; this method does no
        // sending or error handling of its own.
        _metricsTopic.Push(@event);
    }

    private ITopicPipe CreateTopic(MetricsConfiguration config)
    {
        // SendPeriodInMs becomes a TimeSpan, so 5000 becomes five seconds; BufferCapacity passes
        // through unchanged.
        var topicSettings = new TopicSettings(bufferCapacity: config.BufferCapacity, sendPeriod: TimeSpan.FromMilliseconds(config.SendPeriodInMs));
        // Settings are registered for the topic and key before the pipe is fetched with the same
        // pair, so both calls must use identical Topic and Key values.
        _konturMetric.SetTopicSettings(topicName: config.Topic, tenantKey: config.Key, topicSettings: topicSettings);
        var topic = _konturMetric.Topic(name: config.Topic, tenantKey: config.Key);
        return topic;
    }

    /// <summary>
    /// Both fields are set once in the constructor and shared by every Send call on this instance.
    /// </summary>
    private readonly IMetrikaPipeClient _konturMetric;
    private readonly ITopicPipe         _metricsTopic;
}
