using System;
using System.Collections.Generic;

using TelnoVik.LIT.KELite.Core.Service.Notification.Events.DC;
using TelnoVik.LIT.KELite.Tools.EventsNotifier;

namespace TelnoVik.LIT.ReportsSender.Data.Counters
{
    /// <summary>
    /// Keeps counters current by reacting to read, archive, removal and creation events for
    /// circulations.
    /// </summary>
    public interface ICountersService : IEventSubscriber<DCsIsReadUpdatedEvent>, IEventSubscriber<DCsIsArchivedUpdatedEvent>, IEventSubscriber<DCRemovedEvent>, IEventSubscriber<DCCreatedEvent>
    {
        /// <summary>
        /// Запустить ICountersService
        /// </summary>
        /// <param name="eventDCDescripors">Имя DC с признаком доставки, наименованием типа и признаком читабельности</param>
        /// <param name="dcAcceptanceCondition">Метод фильтрации данных(Id ДО) для формирования статистики</param>
        void Init([NotNull] IEnumerable<EventDCDescriptor> eventDCDescripors, Func<Guid, bool> dcAcceptanceCondition);
    }
}
