/*
 * Reads news items for a docflow group and abonent user from a start date. The longer overload
 * adds an optional end date and item count.
 */
using System;
using System.Collections.Generic;
using KE.API.TransportObjects;

namespace KE.API.ExternApiService
{
    public interface IExternApiNewsService
    {
        List<ExternNewsItem> GetNews(ExternDocflowGroupEnum docflowGroup, Guid abonentId, Guid userId, DateTime startDate);
        List<ExternNewsItem> GetNews(ExternDocflowGroupEnum docflowGroup, Guid abonentId, Guid userId, DateTime startDate, DateTime? endDate, int? newsCount);
    }
}
