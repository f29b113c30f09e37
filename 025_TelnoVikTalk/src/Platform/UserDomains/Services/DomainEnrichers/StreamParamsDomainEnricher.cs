/*
 * When streaming is enabled in auto mode and a webinar or broadcast is enabled, raises the
 * domain's conferencing limits to make room for stream speakers and turns on several conferencing
 * and transcription options. EnrichAsync calls the static EnrichFeatures and completes
 * synchronously.
 */
using System;
using System.Threading.Tasks;

using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Services.DomainEnrichers
{
    public class StreamParamsDomainEnricher : IDomainEnricher
    {
        public Task EnrichAsync(UserDomain domain)
        {
            EnrichFeatures(domain.Features);
            return Task.CompletedTask;
        }

        public static void EnrichFeatures(DomainFeatures features)
        {
            // If any check fails, the features are left unchanged; because && binds tighter than
            // ||, the last line exits only when neither webinar nor broadcast is enabled.
            if (features.Stream?.Enabled != true ||
                features.Stream?.AutoModeEnabled != true ||
                features.Stream.Broadcast?.Enabled != true && features.Stream.Webinar?.Enabled != true)
            {
                return;
            }

            if (features.Conferencing != null)
            {
                // For example, a limit of 100 with 10 webinar and 5 broadcast speakers becomes
                // 115, while a null limit stays null.
                features.Conferencing.MaxAllConferencesUsersCount = SumMaxAllConferencesUsersCount(
                    features.Conferencing.MaxAllConferencesUsersCount,
                    features.Stream.Webinar?.MaxSpeakersCount,
                    features.Stream.Broadcast?.MaxSpeakersCount);
                // The per-conference limit becomes the largest of the three values, with nulls
                // counted as 0, so it ends up non-null.
                features.Conferencing.MaxConferenceUsersCount = Max(
                    features.Conferencing.MaxConferenceUsersCount,
                    features.Stream.Webinar?.MaxSpeakersCount,
                    features.Stream.Broadcast?.MaxSpeakersCount);
                features.Conferencing.MaxConferencesCount = features.Conferencing.MaxConferencesCount + features.Stream.MaxStreamsCount;
                features.Conferencing.EnableMultiScreenSharing = true;
                features.Conferencing.EnablePolls = true;
                features.Conferencing.EnableAnonymousDisabling = true;
            }

            // Transcription is enabled and made editable even when conferencing settings are
            // absent.
            features.Transcribing.SetAvailable(true);
            features.Transcribing.CanEdit = true;
        }

        private static int Max(int? vcsParam, int? webinarParam, int? broadcastParam)
        {
            var webinarBroadcastMax = Math.Max(webinarParam ?? 0, broadcastParam ?? 0);
            return Math.Max(vcsParam ?? 0, webinarBroadcastMax);
        }

        private static int? SumMaxAllConferencesUsersCount(int? vcsParam, int? webinarParam, int? broadcastParam)
        {
            return vcsParam == null ? null : (vcsParam ?? 0) + (webinarParam ?? 0) + (broadcastParam ?? 0);
        }
    }
}
