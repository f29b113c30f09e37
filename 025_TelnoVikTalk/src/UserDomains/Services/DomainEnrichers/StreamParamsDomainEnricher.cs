/*
 * When streaming is enabled in auto mode with a webinar or broadcast turned on, widens the
 * conferencing limits to make room for stream speakers and switches on several conferencing and
 * transcribing options. The same adjustment runs on the domain's current features through
 * EnrichAsync and on a supplied features object through EnrichFutureFeatures. Both async methods
 * contain no await, so they run synchronously.
 */
using System;
using System.Threading.Tasks;

using TelnoVik.Talk.UserDomains.Domain;

namespace TelnoVik.Talk.UserDomains.Services.DomainEnrichers;

public class StreamParamsDomainEnricher : IDomainEnricher
{
    public async Task EnrichAsync(UserDomain domain)
    {
        EnrichFeatures(domain.Features);
    }

    public async Task EnrichFutureFeatures(UserDomain domain, DomainFeatures resultFeatures)
    {
        EnrichFeatures(resultFeatures);
    }

    private void EnrichFeatures(DomainFeatures features)
    {
        if (features.Stream?.Enabled != true)
        {
            return;
        }

        if (features.Stream?.AutoModeEnabled != true)
        {
            return;
        }

        // Either the broadcast or the webinar being enabled is enough. If both are absent or
        // disabled, the features stay unchanged.
        if (features.Stream.Broadcast?.Enabled != true && features.Stream.Webinar?.Enabled != true)
        {
            return;
        }

        if (features.Conferencing != null)
        {
            features.Conferencing.MaxAllConferencesUsersCount = SumMaxAllConferencesUsersCount(
                features.Conferencing.MaxAllConferencesUsersCount,
                features.Stream.Webinar?.MaxSpeakersCount,
                features.Stream.Broadcast?.MaxSpeakersCount);

            features.Conferencing.MaxConferenceUsersCount = Max(
                features.Conferencing.MaxConferenceUsersCount,
                features.Stream.Webinar?.MaxSpeakersCount,
                features.Stream.Broadcast?.MaxSpeakersCount);

            // The stream count adds conference slots on top of the existing conferencing limit.
            features.Conferencing.MaxConferencesCount = features.Conferencing.MaxConferencesCount + features.Stream.MaxStreamsCount;

            features.Conferencing.EnableMultiScreenSharing = true;
            features.Conferencing.EnablePolls = true;
            features.Conferencing.EnableAnonymousDisabling = true;
        }

        // Transcribing is made available and editable whether or not Conferencing is present.
        features.Transcribing.SetAvailable(true);
        features.Transcribing.CanEdit = true;
    }

    /// <summary>
    /// Takes the largest of the three values, with null counted as 0, so the result is never null.
    /// For example, null, 30 and 10 give 30.
    /// </summary>
    private int Max(int? vcsParam, int? webinarParam, int? broadcastParam)
    {
        var streamParam = Math.Max(webinarParam ?? 0, broadcastParam ?? 0);
        return Math.Max(vcsParam ?? 0, streamParam);
    }

    /// <summary>
    /// A null conferencing limit stays null, so speakers are added only to a limit that is set. For
    /// example, 50, 20 and null give 70.
    /// </summary>
    private int? SumMaxAllConferencesUsersCount(int? vcsParam, int? webinarParam, int? broadcastParam)
    {
        if (vcsParam == null)
        {
            return null;
        }

        return vcsParam.GetValueOrDefault() + webinarParam.GetValueOrDefault() + broadcastParam.GetValueOrDefault();
    }
}
