using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Backyard.Data.Extensions;
using Microsoft.Extensions.Logging;
using MongoDB.Bson;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.Platform.Users.Data;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Platform.Users.Enums;
using TelnoVik.Talk.Platform.Users.Extensions;
using TelnoVik.Talk.Platform.Users.Models;
using TelnoVik.Talk.Search;

namespace TelnoVik.Talk.Platform.Users.Services
{
    public class UsersQueryService : IUsersQueryService
    {
        public UsersQueryService(IUsersRepository usersRepository)
        {
            _usersRepository = usersRepository;
        }

        public async Task<User[]> GetUsers(SearchUsersModel searchModel, CancellationToken token = default)
        {
            var query = _usersRepository.GetAll()
                                        .Where(x => x.DomainId == searchModel.DomainId)
                                        .If(searchModel.ActiveOnly, q => q.Where(u => !u.Disabled && !u.Removed));

            var searchParts = UsersSearchParts.BuildBySearchTerm(searchModel.SearchTerm);
            // With no usable search term or no filter fields, no text filter is applied and every
            // user of the domain passes this step.
            if (searchParts != null && searchModel.FilterFields.Any())
            {
                var nameFilterFields = new NameFilterFields(searchModel.FilterFields.Contains(SearchUserFields.Firstname),
                                                            searchModel.FilterFields.Contains(SearchUserFields.Surname),
                                                            searchModel.FilterFields.Contains(SearchUserFields.Patronymic));
                // The filter starts from a constant false so that each enabled field can be OR-ed
                // onto it. If no branch below applies, the filter stays false and the query
                // returns no users at all, rather than ignoring the search term.
                Expression<Func<User, bool>> filter = user => false;
                filter = filter.If(nameFilterFields.Firstname || nameFilterFields.Surname || nameFilterFields.Patronymic,
                                   sp => sp.Or(searchParts.GetNameFilter(nameFilterFields)))
                               .If(searchModel.FilterFields.Contains(SearchUserFields.Department),
                                   sp => sp.Or(searchParts.GetDepartmentFilter()))
                               .If(searchModel.FilterFields.Contains(SearchUserFields.Email) && searchParts.HasNonRussianSymbols,
                                   sp => sp.Or(searchParts.GetEmailFilter()))
                               .If(searchModel.FilterFields.Contains(SearchUserFields.Phone) && searchParts.PhoneSearchTerm != null,
                                   sp => sp.Or(searchParts.GetPhoneFilter()))
                               .If(searchModel.FilterFields.Contains(SearchUserFields.Post), sp => sp.Or(searchParts.GetPostFilter()));
                query = query.Where(filter);
            }

            if (searchModel.IgnoredUserTypes.Any())
                query = query.Where(u => !searchModel.IgnoredUserTypes.Contains(u.Type));

            // Surname ordering takes precedence when both OrderBySurname and OrderByFullName are
            // set. Each ordering ends with Id, so equal names keep a fixed order across pages.
            if (searchModel.OrderBySurname)
                query = query.OrderByDirection(i => i.Surname, searchModel.OrderDirection)
                             .ThenByDirection(i => i.Firstname, searchModel.OrderDirection)
                             .ThenByDirection(i => i.Patronymic, searchModel.OrderDirection)
                             .ThenBy(i => i.Id);
            else if (searchModel.OrderByFullName)
                query = query.OrderByDirection(i => i.Firstname, searchModel.OrderDirection)
                             .ThenByDirection(i => i.Surname, searchModel.OrderDirection)
                             .ThenByDirection(i => i.Patronymic, searchModel.OrderDirection)
                             .ThenBy(i => i.Id);
            else
                query = query.OrderBy(i => i.Id);

            // Skip and Take are applied after the ordering, so the paging follows the chosen sort.
            return await query.Skip(searchModel.Skip)
                              .Take(searchModel.Take)
                              .ToArrayAsync(token);
        }

        /// <summary>
        ///     Возвращает пользователя по Id
        /// </summary>
        public async Task<User> GetUser(string userId, CancellationToken token = default)
        {
            // An id that is not a valid ObjectId returns null without querying the repository, the
            // same result as an id that is not found.
            if (!ObjectId.TryParse(userId, out _))
                return null;
            return await _usersRepository.GetAll().FirstOrDefaultAsync(x => x.Id == userId, token);
        }

        /// <summary>
        ///     Возвращает пользователей, которые были изменены (или добавлены) с даты modifiedFrom
        ///     признак изменения в User.Modified
        ///     => без Skip:
        ///     - вернется максимум n = take записей
        ///     - если вернулись все n записей, не факт, что next-запросом мы получим все другие необходимые записи (из-за того,
        ///     что возможно существую записи с одинаковыми Modified)
        ///     => с Skip:
        ///     - вернется первые записи из выборки размера n
        ///     - не факт, что next-запрос вернет все другие необходимые записи (из-за того,
        ///     что возможно существую записи с одинаковыми Modified)
        ///     => безопасный подход:
        ///     - запрос самых первых записей функцией GetModifiedUsers(modifiedFrom, skip, take) + скользящий skip:
        ///     - рекомендуемое значение skip для получения самых первых записей ~= 600 (так записи с одинаковыми Modified происходят
        ///     редко)
        ///     - запрос последующих записей функцией GetModifiedUsers(domainId, modifiedFrom) с параметром modifiedFrom
        ///     равным Modified последней записи из предыдущего запроса
        /// </summary>
        /// <param name="domainId">Идентификатор домена</param>
        /// <param name="modifiedFrom">Дата изменения, по умолчанию - начало суток тек. даты - 1 месяц</param>
        /// <param name="take">Количество записей</param>
        /// <param name="skip">Количество пропускаемых записей</param>
        /// <param name="token">CancellationToken</param>
        /// <returns>Массив пользователей</returns>
        public async Task<User[]> GetModifiedUsers(string domainId = null, DateTime? modifiedFrom = null, int? take = null, int? skip = null, CancellationToken token = default)
        {
            // The lower bound is midnight (local time) one month before today, not exactly one
            // month before now. Called on the 15th at 14:30, it is 00:00 on the 15th of the
            // previous month, so up to a day more than a month is allowed.
            var minStartDate = DateTime.Now.AddMonths(-MaxDepthInMonth).Date;
            modifiedFrom = modifiedFrom ?? minStartDate;
            // A null modifiedFrom has already been replaced by the bound, so only an explicit date
            // earlier than the bound is rejected here; a date equal to it passes.
            if (modifiedFrom < minStartDate)
                throw new BadRequestException($"Глубина запрашиваемых изменений не должна превышать {minStartDate:s}", LogLevel.Warning, "Глубина запрашиваемых изменений не должна превышать {minStartDate}", $"{minStartDate:s}");

            var query = _usersRepository.GetAll();
            if (!string.IsNullOrEmpty(domainId))
                query = query.Where(x => x.DomainId == domainId);
            // Users whose Modified is null never appear, even when modifiedFrom is at the bound.
            // Ordering by Modified and then by Id gives a stable order, so Skip does not repeat or
            // drop users that share the same Modified value between pages.
            query = query.Where(i => i.Modified != null && i.Modified >= modifiedFrom)
                         .OrderBy(i => i.Modified).ThenBy(x => x.Id);
            if (skip.HasValue)
                query = query.Skip(skip.Value);
            if (take.HasValue)
                query = query.Take(take.Value);
            return await query.ToArrayAsync(token);
        }

        /// <summary>
        ///     Возвращает пользователей по Id
        /// </summary>
        public async Task<User[]> GetUsers(string[] userIds, CancellationToken token = default)
        {
            // The result holds only the users that were found, in store order and not in the order
            // of userIds, and it never holds duplicates even when userIds repeats an id.
            return await _usersRepository.GetAll()
                                         .Where(x => userIds.Contains(x.Id))
                                         .ToArrayAsync(token);
        }

        /// <summary>
        ///     Возвращает пользователей, которые были изменены (или добавлены) с даты modifiedFrom
        ///     признак изменения в User.Modified
        ///     => без Skip:
        ///     - вернется максимум n = take записей
        ///     - если вернулись все n записей, не факт, что next-запросом мы получим все другие необходимые записи (из-за того,
        ///     что возможно существую записи с одинаковыми Modified)
        ///     => с Skip:
        ///     - вернется первые записи из выборки размера n
        ///     - не факт, что next-запрос вернет все другие необходимые записи (из-за того,
        ///     что возможно существую записи с одинаковыми Modified)
        ///     => безопасный подход:
        ///     - запрос самых первых записей функцией GetModifiedUsers(modifiedFrom, skip, take) + скользящий skip:
        ///     - рекомендуемое значение skip для получения самых первых записей ~= 600 (так записи с одинаковыми Modified происходят
        ///     редко)
        ///     - запрос последующих записей функцией GetModifiedUsers(domainId, modifiedFrom) с параметром modifiedFrom
        ///     равным Modified последней записи из предыдущего запроса
        /// </summary>
        /// <param name="modifiedFrom">Дата изменения, по умолчанию - MinValue</param>
        /// <param name="take">Количество записей</param>
        /// <param name="skip">Количество пропускаемых записей</param>
        /// <param name="token">CancellationToken</param>
        /// <returns>Массив пользователей</returns>
        public async Task<User[]> GetModifiedUsers(DateTime? modifiedFrom, int take, int? skip, CancellationToken token = default)
        {
            var query = _usersRepository.GetAll();
            // Unlike the other overload, this one has no depth limit and no domain filter. A null
            // modifiedFrom returns users from the start of the ordering, including those whose
            // Modified is null.
            if (modifiedFrom.HasValue)
                query = query.Where(i => i.Modified != null && i.Modified >= modifiedFrom);
            query = query.OrderBy(i => i.Modified).ThenBy(x => x.Id);
            if (skip.HasValue)
                query = query.Skip(skip.Value);
            query = query.Take(take);
            return await query.ToArrayAsync(token);
        }

        /// <summary>
        /// This is the limit in months, used to compute the earliest modifiedFrom that
        /// GetModifiedUsers accepts with a domain id.
        /// </summary>
        private const int MaxDepthInMonth = 1;

        private readonly IUsersRepository _usersRepository;
    }
}
