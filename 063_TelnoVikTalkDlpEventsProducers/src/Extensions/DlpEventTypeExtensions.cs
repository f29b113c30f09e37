/*
 * Translates the DLP common event type into the Platform.UserDomains.Domain DlpEventType by
 * matching member names one to one, so the event type can be used wherever the domain enum is
 * expected.
 */
using System;
using System.Runtime.CompilerServices;
using TelnoVik.Talk.Dlp.Common.Models;

namespace TelnoVik.Talk.Dlp.EventsProducers.Extensions
{
    public static class DlpEventTypeExtensions
    {
        /// <summary>
        /// AggressiveInlining only hints the JIT to inline this small switch; behavior is the same
        /// without it.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Platform.UserDomains.Domain.DlpEventType ToDomainDlpEventType(this DlpEventType eventType)
        {
            // Thirteen arms map each listed member to its namesake, so the mapping holds even if
            // the two enums number their members differently; for example, ParticipantConnected
            // maps to ParticipantConnected whatever its integer value. Any other value, including
            // a member later added to the common enum without an arm here, throws
            // ArgumentOutOfRangeException at runtime.
            return eventType switch
            {
                DlpEventType.ConferenceStarted => Platform.UserDomains.Domain.DlpEventType.ConferenceStarted,
                DlpEventType.ConferenceEnded => Platform.UserDomains.Domain.DlpEventType.ConferenceEnded,
                DlpEventType.ParticipantAdded => Platform.UserDomains.Domain.DlpEventType.ParticipantAdded,
                DlpEventType.ParticipantRemoved => Platform.UserDomains.Domain.DlpEventType.ParticipantRemoved,
                DlpEventType.ParticipantCreated => Platform.UserDomains.Domain.DlpEventType.ParticipantCreated,
                DlpEventType.ParticipantConnected => Platform.UserDomains.Domain.DlpEventType.ParticipantConnected,
                DlpEventType.ParticipantDisconnected => Platform.UserDomains.Domain.DlpEventType.ParticipantDisconnected,
                DlpEventType.ParticipantRemovedReasonEventWasNotSentForParticipant => Platform.UserDomains.Domain.DlpEventType.ParticipantRemovedReasonEventWasNotSentForParticipant,
                DlpEventType.ParticipantRemovedReasonUserLeftConference => Platform.UserDomains.Domain.DlpEventType.ParticipantRemovedReasonUserLeftConference,
                DlpEventType.ParticipantRemovedReasonForceKicked => Platform.UserDomains.Domain.DlpEventType.ParticipantRemovedReasonForceKicked,
                DlpEventType.ParticipantRemovedReasonForceKickedByDlp => Platform.UserDomains.Domain.DlpEventType.ParticipantRemovedReasonForceKickedByDlp,
                DlpEventType.ParticipantRemovedReasonBySelfDecline => Platform.UserDomains.Domain.DlpEventType.ParticipantRemovedReasonBySelfDecline,
                DlpEventType.ParticipantRemovedReasonByTimeout => Platform.UserDomains.Domain.DlpEventType.ParticipantRemovedReasonByTimeout,
                _ => throw new ArgumentOutOfRangeException($"{eventType} not supported")
            };
        }
    }
}
