/*
 * Converts Metric objects into producer-library events and builds Metric objects from
 * MetricsParameters. CreateMetric copies each non-null parameter into string or integer variables
 * and picks the prefix through GetPrefix. ToMetricEvent then starts an event from prefix and
 * action, applies the caller's callback, and adds the metric's integer, string and JSON variables
 * through the Safe helpers. Those helpers drop any variable whose setter throws ArgumentException.
 */
using Kontur.Metrika.Api.Producer;
using Kontur.Metrika.Api.Producer.ApiClient.Dto.Events;
using Kontur.Metrika.Api.Producer.Builder;

using TelnoVik.Talk.Metrics.Entities;
using TelnoVik.Talk.Metrics.Enums;


namespace TelnoVik.Talk.Metrics.Extensions;

public static class MetricsExtensions
{
    /// <summary>
    /// The callback gets the builder once the session is set and must return the builder to
    /// continue with. Whatever it returns is used for every later step.
    /// </summary>
    public static Event ToMetricEvent(this Metric metric, Func<WithPathEventBuilder, WithPathEventBuilder>? addVariables = null)
    {
        // Each call draws a fresh Guid as a custom session, so two events built from the same
        // Metric get different session ids.
        var eventBuild = EventBuilder.New(metric.MetricPrefix, metric.Action).SetCustomSession(Guid.NewGuid());

        if (addVariables != null)
            eventBuild = addVariables(eventBuild);

        // Callback variables go in first, then integers, strings and JSON. If a key repeats (for
        // example domainId from both a User and MetricsParameters.DomainId), SetVariable's
        // handling of repeats decides the outcome; if it throws ArgumentException, the later value
        // is skipped.
        eventBuild = metric.IntegerVariables.Aggregate(eventBuild, (current, integerVariable) => current.SetVariableSafe(integerVariable.Key, integerVariable.Value));
        // A null that reaches the dictionary despite its non-nullable type is sent as an empty
        // string instead of being passed to SetVariable as null.
        eventBuild = metric.StringVariables.Aggregate(eventBuild, (current, stringVariable) => current.SetVariableSafe(stringVariable.Key, stringVariable.Value ?? string.Empty));
        // JSON variables come only from direct Metric.Create callers, because CreateMetric never
        // fills them.
        eventBuild = metric.JsonVariables.Aggregate(eventBuild, (current, jsonVariable) => current.SetVariableAsJsonSafe(jsonVariable.Key, jsonVariable.Value));

        return eventBuild.Build();
    }

    /// <summary>
    /// This method throws ArgumentOutOfRangeException from GetPrefix for any unmapped action.
    /// Example: CreatePoll with PollId "p1", PollQuiz true and PollOptionsCount 3 gives prefix
    /// "poll", strings {pollId: "p1", pollQuiz: "True"} and integers {pollOptionsCount: 3}.
    /// </summary>
    public static Metric CreateMetric(this MetricsParameters parameters, string action)
    {
        // Each key is added at most once, so Dictionary.Add never meets a duplicate here.
        var stringVariables = new Dictionary<string, string>();
        if (parameters.DomainId != null)
            stringVariables.Add("domainId", parameters.DomainId);
        if (parameters.RoomName != null)
            stringVariables.Add("roomName", parameters.RoomName);
        if (parameters.ConferenceKey != null)
            stringVariables.Add("conferenceKey", parameters.ConferenceKey);

        if (parameters.Value != null)
            stringVariables.Add("value", parameters.Value);

        if (parameters.PollId != null)
            stringVariables.Add("pollId", parameters.PollId);
        // A non-null bool? renders as "True" or "False". The null-forgiving operator only silences
        // the nullable warning on ToString.
        if (parameters.PollPublished != null)
            stringVariables.Add("pollPublished", parameters.PollPublished.ToString()!);
        if (parameters.PollAnonymous != null)
            stringVariables.Add("pollAnonymous", parameters.PollAnonymous.ToString()!);
        if (parameters.PollMultiSelection != null)
            stringVariables.Add("pollMultiSelection", parameters.PollMultiSelection.ToString()!);
        if (parameters.PollQuiz != null)
            stringVariables.Add("pollQuiz", parameters.PollQuiz.ToString()!);

        if (parameters.Url != null)
            stringVariables.Add("url", parameters.Url);
        if (parameters.HttpRequestMethod != null)
            stringVariables.Add("httpRequestMethod", parameters.HttpRequestMethod);

        if (parameters.ApplicationId != null)
            stringVariables.Add("applicationId", parameters.ApplicationId);

        if (parameters.Title != null)
            stringVariables.Add("title", parameters.Title);
        if (parameters.Tariff != null)
            stringVariables.Add("tariff", parameters.Tariff);

        if (parameters.HasAnonymousInRoom != null)
            stringVariables.Add("hasAnonymousInRoom", parameters.HasAnonymousInRoom.Value.ToString());

        if (parameters.NameMaskingMode != null)
            stringVariables.Add("nameMaskingMode", parameters.NameMaskingMode);

        if (parameters.PostMaskingMode != null)
            stringVariables.Add("postMaskingMode", parameters.PostMaskingMode);

        if (parameters.ShowAdditionalInfo != null)
            stringVariables.Add("showAdditionalInfo", parameters.ShowAdditionalInfo.Value.ToString());

        // Integer parameters stay numeric and go through the int overload of SetVariableSafe.
        var integerVariables = new Dictionary<string, int>();
        if (parameters.ExpirationInHours != null)
            integerVariables.Add("expirationInHours", parameters.ExpirationInHours.Value);
        if (parameters.PollOptionsCount != null)
            integerVariables.Add("pollOptionsCount", parameters.PollOptionsCount.Value);
        if (parameters.StatusCode != null)
            integerVariables.Add("statusCode", parameters.StatusCode.Value);

        // No JSON map is passed, so Metric.Create gives the metric an empty one.
        var metric = Metric.Create(GetPrefix(action), action, integerVariables, stringVariables);
        return metric;
    }

    /// <summary>
    /// Several actions share one prefix; for example, UpdateSoundpad falls under "settings" with
    /// the Room-section setters. Matching is by string value, so any string without a case,
    /// including every nested MetricAction constant, throws ArgumentOutOfRangeException carrying
    /// the action.
    /// </summary>
    private static string GetPrefix(string action) =>
        action switch
        {
            MetricAction.CreateRecentRoom or MetricAction.CreateRoom                                      => "createRoom",
            MetricAction.SetAnonymousAccess or MetricAction.SetEnableLobby or MetricAction.SetPinCode
                or MetricAction.UpdateSoundpad                                                            => "settings",
            MetricAction.AddCalendarEventOnApi or MetricAction.EditCalendarEventOnApi
                or MetricAction.CancelCalendarEventOnApi                                                  => "meeting",
            MetricAction.IncomingSipCall                                                                  => "sip",
            MetricAction.CreatePoll or MetricAction.RemovePoll or MetricAction.CompletePoll
                or MetricAction.PublishPoll or MetricAction.RetractVote or MetricAction.AddVote
                or MetricAction.RemoveAllPoll or MetricAction.EditPoll                                    => "poll",
            MetricAction.UpdateRoomTemplate or MetricAction.UpdateMaskingSettings
                or MetricAction.CreateRoomStatisticsReport                                                => "room",
            MetricAction.ApiRequest                                                                       => "application",
            MetricAction.KioskChangeStatus or MetricAction.KioskGadgetChangeStatus                        => "kiosk",
            MetricAction.GetConferenceFullInfo                                                            => "conference",
            _                                                                                             => throw new ArgumentOutOfRangeException(nameof(action), action, null),
        };

    /// <summary>
    /// This helper is internal so MetricsService can use it for identity variables. An
    /// ArgumentException from SetVariable is swallowed and the builder passed in is returned, so
    /// the variable is left out while the event is still built.
    /// </summary>
    internal static WithPathEventBuilder SetVariableSafe(this WithPathEventBuilder eventBuilder, string key, string value)
    {
        try
        {
            return eventBuilder.SetVariable(key, value);
        }
        catch (ArgumentException)
        {
            // ignored
        }

        return eventBuilder;
    }

    /// <summary>
    /// This is the int counterpart with the same drop-on-ArgumentException rule, used only by
    /// ToMetricEvent.
    /// </summary>
    private static WithPathEventBuilder SetVariableSafe(this WithPathEventBuilder eventBuilder, string key, int value)
    {
        try
        {
            return eventBuilder.SetVariable(key, value);
        }
        catch (ArgumentException)
        {
            // ignored
        }

        return eventBuilder;
    }

    /// <summary>
    /// JSON values follow the same rule; any exception other than ArgumentException passes through
    /// to the caller.
    /// </summary>
    private static WithPathEventBuilder SetVariableAsJsonSafe(this WithPathEventBuilder eventBuilder, string key, object value)
    {
        try
        {
            return eventBuilder.SetVariableAsJson(key, value);
        }
        catch (ArgumentException)
        {
            // ignored
        }

        return eventBuilder;
    }
}
