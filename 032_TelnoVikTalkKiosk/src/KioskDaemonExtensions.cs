/*
 * Turns a partial mass-update request into a list of MongoDB update definitions for KioskDaemon
 * documents. Each non-null value in the parameters becomes one Set on the matching document path,
 * including values inside the nested Audio, Video, Support, CheckIn and Screens groups. Null
 * values produce nothing, so the stored value stays as it is. If at least one Set was produced,
 * one more definition stamps ModifiedBy and Modified with the given owner and time. The list is
 * returned as separate definitions, and an empty list means the request carried no changes.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

using MongoDB.Driver;

using TelnoVik.Talk.Common;
using TelnoVik.Talk.Kiosk.Domain;

namespace TelnoVik.Talk.Kiosk;

public static class KioskDaemonExtensions
{
    /// <summary>
    /// Null means "leave unchanged", while false, zero or an empty collection is still written,
    /// because only null is tested. Example: a request with only Audio.Ns = true gives two
    /// definitions. The first sets Configuration.Audio.Ns to true, and the second sets ModifiedBy
    /// and Modified together.
    /// </summary>
    public static List<UpdateDefinition<KioskDaemon>> GetUpdateDefinitions(this KioskDaemonMassUpdateParameters parameters,
                                                                           Owner                                owner,
                                                                           DateTime                             updateDateTime)
    {
        // Entries are added in the order of the checks below, one per supplied value, plus at most
        // one audit entry at the end.
        var result = new List<UpdateDefinition<KioskDaemon>>();

        //Audio
        if (parameters.Audio?.Ns != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.Configuration.Audio.Ns,
                                                        parameters.Audio.Ns));
        // The ?. operator lets a missing Audio group skip all four audio checks without throwing.
        // Each field is tested on its own, so a group with only Agc set writes only Agc.
        if (parameters.Audio?.Agc != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.Configuration.Audio.Agc,
                                                        parameters.Audio.Agc));
        if (parameters.Audio?.StartMuted != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.Configuration.Audio.StartMuted,
                                                        parameters.Audio.StartMuted));
        // DefaultSpeakerVolume is copied as given, with no range check at this point.
        if (parameters.Audio?.DefaultSpeakerVolume != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.Configuration.Audio.DefaultSpeakerVolume,
                                                        parameters.Audio.DefaultSpeakerVolume));
        //Video
        if (parameters.Video?.StartMuted != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.Configuration.Video.StartMuted,
                                                        parameters.Video.StartMuted));
        // The Video group follows the same rule: a null group or a null field leaves that stored
        // setting untouched.
        if (parameters.Video?.WideCamera != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.Configuration.Video.WideCamera,
                                                        parameters.Video.WideCamera));
        if (parameters.Video?.SendVideoQuality != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.Configuration.Video.SendVideoQuality,
                                                        parameters.Video.SendVideoQuality));

        // The fields from here on sit directly on Configuration rather than inside a group.
        if (parameters.UpdatesChannel != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.Configuration.UpdatesChannel,
                                                        parameters.UpdatesChannel));
        if (parameters.AutoUpdate != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.Configuration.AutoUpdate,
                                                        parameters.AutoUpdate));
        // This writes Configuration.UseSecondScreenForScreenShare. A field of the same name under
        // Screens is handled separately further down, so one request can set both paths
        // independently.
        if (parameters.UseSecondScreenForScreenShare != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.Configuration.UseSecondScreenForScreenShare,
                                                        parameters.UseSecondScreenForScreenShare));
        if (parameters.AutoLaunch != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.Configuration.AutoLaunch,
                                                        parameters.AutoLaunch));
        if (parameters.CanClose != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.Configuration.CanClose,
                                                        parameters.CanClose));
        if (parameters.AutoPip != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.Configuration.AutoPip,
                                                        parameters.AutoPip));
        if (parameters.NoToolbars != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.Configuration.NoToolbars,
                                                        parameters.NoToolbars));
        if (parameters.JoinLeaveNotifications != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.Configuration.JoinLeaveNotifications,
                                                        parameters.JoinLeaveNotifications));

        // IgnoreMassUpdate is set on the daemon document itself, not inside Configuration.
        if (parameters.IgnoreMassUpdate != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.IgnoreMassUpdate,
                                                        parameters.IgnoreMassUpdate));

        // Set replaces the stored collection as a whole. A non-null empty collection therefore
        // clears the stored keys, while null keeps them.
        if (parameters.WallpaperKeys != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.Configuration.WallpaperKeys,
                                                        parameters.WallpaperKeys));
        if (parameters.ScreensaverKeys != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.Configuration.ScreensaverKeys,
                                                        parameters.ScreensaverKeys));
        if (parameters.WaitScreensaverShow != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.Configuration.WaitScreensaverShow,
                                                        parameters.WaitScreensaverShow));

        // SupportRequestEnabled is written whenever supplied, whether true or false.
        if (parameters.Support?.SupportRequestEnabled != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.Configuration.Support.SupportRequestEnabled,
                                                        parameters.Support.SupportRequestEnabled));

        // Description is written only when the same request also sets SupportRequestEnabled to
        // true. Example: Support = {SupportRequestEnabled = false, Description = "x"} writes only
        // the flag and drops the description. Support = {SupportRequestEnabled = null, Description
        // = "x"} writes nothing from Support.
        if (parameters.Support?.SupportRequestEnabled == true && parameters.Support.Description != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.Configuration.Support.Description,
                                                        parameters.Support.Description));

        if (parameters.HideParticipantsWithoutVideo != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.Configuration.HideParticipantsWithoutVideo,
                                                        parameters.HideParticipantsWithoutVideo));

        if (parameters.HideParticipantLabels != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.Configuration.HideParticipantLabels,
                                                        parameters.HideParticipantLabels));

        // Drinks is replaced whole by Set, like the key collections above.
        if (parameters.Drinks != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.Configuration.Drinks,
                                                        parameters.Drinks));

        if (parameters.IsFastReservationEnabled != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.Configuration.IsFastReservationEnabled,
                                                        parameters.IsFastReservationEnabled));

        // The CheckIn group is tested field by field with ?., so a null CheckIn skips every
        // CheckIn check, including IsCheckOutEnabled further down.
        if (parameters.CheckIn?.IsEnabled != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.Configuration.CheckIn.IsEnabled,
                                                        parameters.CheckIn.IsEnabled));

        if (parameters.CheckIn?.IsSoundAlertEnabled != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.Configuration.CheckIn.IsSoundAlertEnabled,
                                                        parameters.CheckIn.IsSoundAlertEnabled));

        // The wait values are stored as supplied. Nothing here checks their sign or how they
        // relate to each other.
        if (parameters.CheckIn?.WaitAfterEventStart != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.Configuration.CheckIn.WaitAfterEventStart,
                                                        parameters.CheckIn.WaitAfterEventStart));

        if (parameters.CheckIn?.WaitBeforeEventStart != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.Configuration.CheckIn.WaitBeforeEventStart,
                                                        parameters.CheckIn.WaitBeforeEventStart));

        if (parameters.CheckIn?.RecurrenceEventRemoveEnabled != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.Configuration.CheckIn.RecurrenceEventRemoveEnabled,
                                                        parameters.CheckIn.RecurrenceEventRemoveEnabled));

        if (parameters.CheckIn?.RecurrenceEventsSkipLimit != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.Configuration.CheckIn.RecurrenceEventsSkipLimit,
                                                        parameters.CheckIn.RecurrenceEventsSkipLimit));

        if (parameters.HideForBooking != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.Configuration.HideForBooking,
                                                        parameters.HideForBooking));

        // These write under Configuration.Screens, a different path from the top-level
        // UseSecondScreenForScreenShare handled above.
        if (parameters.Screens?.UseSecondScreenForScreenShare != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.Configuration.Screens.UseSecondScreenForScreenShare,
                                                        parameters.Screens.UseSecondScreenForScreenShare));
        if (parameters.Screens?.EmbeddedControllerEnabled != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.Configuration.Screens.EmbeddedControllerEnabled,
                                                        parameters.Screens.EmbeddedControllerEnabled));

        // This CheckIn field is checked after the Screens block. The placement only changes its
        // position in the returned list, not what gets written.
        if (parameters.CheckIn?.IsCheckOutEnabled != null)
            result.Add(Builders<KioskDaemon>.Update.Set(x => x.Configuration.CheckIn.IsCheckOutEnabled,
                                                        parameters.CheckIn.IsCheckOutEnabled));

        // The audit stamp is added only when some change was collected. A request with nothing set
        // returns an empty list, without a Modified update. The two chained Set calls form one
        // definition, so a request with N changed fields yields N + 1 entries.
        if (result.Count > 0)
        {
            result.Add(Builders<KioskDaemon>.Update
                                            .Set(x => x.ModifiedBy, owner)
                                            .Set(x => x.Modified, updateDateTime));
        }

        // The definitions are returned uncombined, one per changed path, followed by the audit
        // entry when present.
        return result;
    }
}
