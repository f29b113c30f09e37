using TelnoVik.Talk.ConferencesHistory.Entities;
using TelnoVik.Talk.Notes.Enums;
using TelnoVik.Talk.Notes.Models;
using TelnoVik.Talk.Notes.Notification;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Notes.Services
{
    /// <summary>
    /// Manages scheduled e-mail notices for notes. A lookup may pass a null targetType.
    /// SendNotification reports problems as a returned array of errors. Scheduled sending is driven
    /// by conference history entries.
    /// </summary>
    public interface INoteNotificationService
    {
        /// <summary>Получить информацию об отложенной рассылке</summary>
        Task<NoteNotification> GetNotification(string domainId, string noteId, NoteLinkTargetType? targetType, string targetKey, bool includeRemoved = false);

        /// <summary>Создать или обновить запись об отложенной рассылке</summary>
        Task UpsertNotification(NoteNotification notification);

        /// <summary>Удалить запись об отложенной рассылке по Заметке</summary>
        Task RemoveNotification(Note note);

        /// <summary>Удалить запись об отложенной рассылке</summary>
        Task RemoveNotification(NoteNotification notification);

        /// <summary>Отправка уведомления по заметке</summary>
        Task<NoteNotificationError[]> SendNotification(UserDomain domain, NoteNotificationParameters parameters);

        /// <summary>Выполнить отправку отложенных уведомлений для конференций</summary>
        Task SendScheduledNotification(ConferenceHistory[] conferences);
    }
}
